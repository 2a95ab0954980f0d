/*
 * Int destripe types: None is 0, ColV1 is 1 and ColV1opt is 2.
 */
namespace WpfSDK.SDKDef
{
	public enum IRDestripType : int
	{
		IRDestripType_None = 0,
		IRDestripType_ColV1 = 1,
		IRDestripType_ColV1opt = 2,
	}
}
