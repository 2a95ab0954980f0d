/*
 * Byte-sized desmear levels: Off is 0, and Level_1 to Level_4 are 1 to 4.
 */
namespace WpfSDK.SDKDef
{
	public enum DesmearLevel : byte
	{
		Off,
		Level_1,
		Level_2,
		Level_3,
		Level_4,
	}
}
