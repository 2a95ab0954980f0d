/*
 * Int BusiType codes: None is 0, and four more follow as 1 to 4.
 */
namespace WpfSDK.SDKDef
{
	public enum HWBusiType : int
	{
		None,
		TLZW,
		FJCF,
		FILTER3D,
		SNAP,
	}
}
