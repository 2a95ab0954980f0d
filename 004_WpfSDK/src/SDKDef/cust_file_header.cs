/*
 * Sequential header with a 32-character inline camera id followed by two int fields.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        [StructLayout(LayoutKind.Sequential)]
        public struct cust_file_header							
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string		camera_id;
            public int			version;
            public int			bte_count;
        }
}
