/*
 * Sequential-layout RTSP source settings for unmanaged code: a fixed inline URL buffer, three
 * one-byte options, and a data size.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        [StructLayout(LayoutKind.Sequential)]
        public struct QuarerenRtspInfo
        {
            /// <summary>
            /// The URL is marshaled as a 256-character inline buffer, and longer strings are cut to
            /// fit the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string Url;
            public byte TransMode;
            public byte CacheTime;
            public byte CopyY;
            /// <summary>
            /// Five bytes here plus the three option bytes make eight, so DataWidth follows on an
            /// even boundary.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            private byte[] pad;
            public ushort DataWidth;
            public ushort DataHeight;
        }
}
