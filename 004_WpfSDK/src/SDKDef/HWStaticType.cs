/*
 * Int StaticType codes where each model takes a block, such as R640F at 300, and its variants
 * follow it, such as R640F_640x480 at 301.
 */
namespace WpfSDK.SDKDef
{
	public enum HWStaticType : int
	{
		NONE = 0,
		R1280A = 100,
		R384F = 200,
		R640F = 300,
		R640F_640x480 = 301,
		R640F_384x288 = 302,
		R640F_384x288_fpga = 303,
		R640F_30 = 304,
		R384H = 400,
		R384H_256x192 = 401,
		R384H_U = 402,
		R640H = 500,
		R640H_640x480 = 501,
		R640H_U = 502,
		R640H_150 = 503,
		R640H_C = 504,
		R1280F = 600,
		R1280F_ALPHA = 601,
		R1280H = 700,
		R1280H_ALPHA = 701,
		CLW01 = 800,
		CLW02 = 801,
		CLW03 = 802,
		CLW04 = 803,
		CLW05 = 804,
		CLW06 = 805,
		CLW07 = 806,
		CLW08 = 807,
		CLW09 = 808,
		S384G = 1000,
		S640F = 1100,
		S384H = 1200,
		S384H_U = 1201,
		S640H = 1300,
		S640H_U = 1301,
		CLW11 = 2000,
		CLW12 = 2001,
		CLW13 = 2002,
		CLW14 = 2003,
		CLW15 = 2004,
	}
}
