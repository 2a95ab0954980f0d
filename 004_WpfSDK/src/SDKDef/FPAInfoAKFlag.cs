/*
 * Byte flag values for AK FPA info: none is 0 and sagcr is 1.
 */
namespace WpfSDK.SDKDef
{
	public enum FPAInfoAKFlag : byte
	{
		none,
		sagcr,
	}
}
