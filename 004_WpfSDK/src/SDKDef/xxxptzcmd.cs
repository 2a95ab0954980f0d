/*
 * Sixteen-byte command record sent from the PC side.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        public struct xxxptzcmd					//pc-->
        {
            /// <summary>
            /// Holds an ePtzAction code cast to a byte.
            /// </summary>
            public byte		    act;			//ePtzAction
            public byte			arg;
            /// <summary>
            /// Pad brings act and arg to four bytes, so pan starts 4-byte aligned, and 4 + 3 × 4 =
            /// 16.
            /// </summary>
            private short		pad;
            public int			pan;
            public int			tilt;
            public int			zoom;
        }
}
