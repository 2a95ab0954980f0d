/*
 * Int gear settings: Auto is 0, and the fixed levels are 1 to 3.
 */
namespace WpfSDK.SDKDef
{
	public enum GearLevel : int
	{
		Auto = 0,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
	}
}
