/*
 * Sequential header holding a 32-character camera id, two int dimensions and an int count.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        [StructLayout(LayoutKind.Sequential)]
        public struct bad_file_header							
        {
            /// <summary>
            /// The id is inline, so a longer string is cut to fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string		camera_id;
            public int			width;
            public int			height;
            public int			count;
        }
}
