/*
 * Sequential block of six short settings, padded to a fixed size.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        /// <summary>
        /// Six shorts use 12 bytes, and Size = 16 adds four trailing padding bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        public struct xf_config
        {
            public short ms_full;
            public short fc_full;
            public short fc1;
            public short fc2;
            public short fc_delta;
            public short fc_small;
        }
}
