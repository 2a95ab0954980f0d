/*
 * Serial data packet: a size byte followed by a fixed 31-byte inline array, 32 bytes in all.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        public struct xxxserialportdata					
        {
            public byte size;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
            public byte[] data;
        }
}
