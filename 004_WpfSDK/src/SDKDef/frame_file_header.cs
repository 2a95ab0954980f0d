/*
 * Sequential 128-byte header for one frame: inline camera id, capture time, dimensions, a FixInfo
 * block and a palette byte.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        /// <summary>
        /// The fields up to fix_info take 44 bytes, and Size pads the rest to 128.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 128)]
        public struct frame_file_header
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string		camera_id;							//32
            public long			captured_time;						//8
            public ushort		width;								//2
            public ushort		height;								//2
            public FixInfo		fix_info;
            public byte			palette;							//1=enum
        }
}
