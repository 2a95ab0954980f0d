using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// Custom block of a temperature frame file: palette, stretch settings and measure template.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16384)]
    public struct ptc_custom
    {
        public int version;
        public int palette;
        public strech_control sc;
        public MeasureTemplate mt;

        public static ptc_custom Create()
        {
            var custom = new ptc_custom();
            custom.version = 20191204;
            custom.mt = MeasureTemplate.Create();
            return custom;
        }
    }
}
