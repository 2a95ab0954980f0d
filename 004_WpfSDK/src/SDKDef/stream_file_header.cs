/*
 * Sequential 128-byte header for a stream: inline camera id, capture time, dimensions, FixInfo, a
 * frame-rate pair, frame count, palette and record ratio.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        [StructLayout(LayoutKind.Sequential, Size = 128)]
        public struct stream_file_header
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string		camera_id;							//32
            public long			captured_time;						//8
            public ushort		width;								//2
            public ushort		height;								//2
            public FixInfo		fix_info;
            public ushort		fps_num;							//2
            public ushort		fps_den;							//2
            /// <summary>
            /// frame_count is 4-byte aligned, so palette and pad fill two bytes and record_ratio
            /// lands on an even offset.
            /// </summary>
            public uint			frame_count;						//4
            public byte			palette;							//1
            public byte			pad;								//1
            public short		record_ratio;						//2
        }
}
