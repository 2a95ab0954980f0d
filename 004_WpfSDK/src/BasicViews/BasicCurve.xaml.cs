/*
 * Callback signatures that carry denoise, destripe or stretch settings; the stretch struct is
 * passed by reference.
 */
namespace WpfSDK.BasicViews
{
    public delegate void Callback_ChangeDenoise(IRDenoiseConfig config);
    public delegate void Callback_ChangeDestrip(IRDestripConfig config);
    public delegate void Callback_ChangeStrech(ref WpfSDK.SDKDef.strech_control strechControl, int paletteType);
}
