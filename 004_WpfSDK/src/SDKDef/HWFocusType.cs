/*
 * Int focus types: Outside is 0 and Inside is 1.
 */
namespace WpfSDK.SDKDef
{
	public enum HWFocusType : int
	{
		Outside,
		Inside,
	}
}
