/*
 * Int CaliType codes: the first group uses 0 to 2, and the AK group uses 100 to 109 with 105
 * unused.
 */
namespace WpfSDK.SDKDef
{
	public enum HWCaliType : int
	{
		GD = 0,
		GS = 1,
		GW = 2,
		AK = 100,
		AKX = 101,
		AKGS = 102,
		AKGW = 103,
		AKWJ = 104,
		AKXWJ = 106,
		CLWXCALI = 107,
		AKXXCALI = 108,
		MCali = 109,
	}
}
