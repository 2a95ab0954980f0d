/*
 * Byte-sized palette ids; only Autumn is set to 0 and the rest count up, ending at IronBow2 = 11.
 */
namespace WpfSDK.SDKDef
{
    public enum xxxpalette : byte
    {
        Autumn = 0,
        BlackHot,
        GlowBow,
        HighContrast,
        HotMetal,
        IronBow,
        Jet,
        RainBow,
        RedSaturation,
        WhiteHot,
        Winter,
        IronBow2,
    }
}
