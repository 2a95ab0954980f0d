namespace WpfSDK.SDKDef
{
	public enum StrechType : byte
	{
		/// <summary>
		/// Starts at 1, so a zero byte matches no named type.
		/// </summary>
		StrechType_PHE = 1,   //日常拉伸
		StrechType_LINEAR = 2, //仅用于调平
		StrechType_PHE2023 = 3, //日常拉伸2023
		StrechType_SmallTarget = 4, //捕鱼
		StrechType_ZBGW = 5, //震伴高温
	}
}
