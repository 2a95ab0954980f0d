/*
 * Int video presets: P_Auto is 0 and P_720x576 is 1.
 */
namespace WpfSDK.SDKDef
{
	public enum HWVideoPreset : int
	{
		P_Auto = 0,
		P_720x576 = 1,
	}
}
