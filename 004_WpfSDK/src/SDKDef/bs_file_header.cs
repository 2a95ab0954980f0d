/*
 * Sequential 128-byte header with camera id, capture time, ushort dimensions, two int temperatures
 * and a one-byte count.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        /// <summary>
        /// Size = 128 pads the struct past its 53 bytes of fields to a fixed 128 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 128)]
        public struct bs_file_header
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string		camera_id;
            public long			captured_time;
            public ushort		width;
            public ushort		height;
            public int			env_temp;
            public int			blackbody_temp;
            public byte			frames_acced;
        }
}
