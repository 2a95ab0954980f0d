/*
 * Int shutter types: A is 0 and B is 1.
 */
namespace WpfSDK.SDKDef
{
	public enum HWShutterType : int
	{
		A,
		B,
	}
}
