namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Frame division: 1 keeps every frame, n keeps one frame in n.
	/// </summary>
	public enum DivisionType : ushort
	{
		Division_1 = 1,
		Division_2 = 2,
		Division_3 = 3,
		Division_4 = 4,
		Division_5 = 5,
		Division_6 = 6,
		Division_8 = 8,
		Division_10 = 10,
	}
}
