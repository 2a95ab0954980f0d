/*
 * Byte median filter types, which skip 1: None is 0, Row is 2, Col is 3 and RowCol is 4.
 */
namespace WpfSDK.SDKDef
{
	public enum MedianType : byte
	{
		None = 0,
		Row = 2,
		Col = 3,
		RowCol = 4,
	}
}
