/*
 * Int detector codes, mostly grouped in hundreds by leading letter: U at 100, X at 200, M at 300,
 * H at 400, R and CLW01 to CLW09 at 500, CLW11 to CLW15 at 600, and NULL at 0.
 */
namespace WpfSDK.SDKDef
{
	public enum HWDetType : int
	{
		NULL = 0,
		U384A = 100,
		U384B = 101,
		U640B = 102,
		/// <summary>
		/// S384A sits in the 100 range alongside the U codes.
		/// </summary>
		S384A = 103,
		X384B = 200,
		X640A = 201,
		X640B = 202,
		X384D = 203,
		X640D = 204,
		X640E = 205,
		X384C = 206,
		X160A = 207,
		X384A = 208,
		X1024B = 209,
		X1280B = 210,
		X1024C = 211,
		X640E_GDX = 212,
		M384B = 300,
		M640A = 301,
		M384D = 302,
		M640D = 303,
		M160A = 304,
		M384F = 305,
		M640F = 306,
		M384G = 307,
		H160A = 400,
		H384D = 401,
		H640D = 402,
		H384F = 403,
		H640F = 404,
		H384G = 405,
		R1280A = 500,
		R384F = 501,
		R640F = 502,
		R384H = 503,
		R640H = 504,
		R1280F = 505,
		R1280H = 506,
		R384G = 507,
		CLW01 = 508,
		CLW02 = 509,
		CLW03 = 510,
		CLW04 = 511,
		CLW05 = 512,
		CLW06 = 513,
		CLW07 = 514,
		CLW08 = 515,
		CLW09 = 516,
		CLW11 = 600,
		CLW12 = 601,
		CLW13 = 602,
		CLW14 = 603,
		CLW15 = 604,
	}
}
