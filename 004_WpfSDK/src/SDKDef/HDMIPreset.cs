/*
 * Byte output presets named by resolution and numbered 0 to 2.
 */
namespace WpfSDK.SDKDef
{
    public enum HDMIPreset : byte
    {
        HDMIPreset_720x576,
        HDMIPreset_1280x720,
        HDMIPreset_1280x720_960x720,
    }
}
