/*
 * Int denoise types: None is 0, and the GF variants are 1 to 3.
 */
namespace WpfSDK.SDKDef
{
	public enum IRDenoiseType : int
	{
		IRDenoiseType_None = 0,
		IRDenoiseType_GF = 1,
		IRDenoiseType_GFSub2 = 2,
		IRDenoiseType_GFSub4 = 3,
	};
}
