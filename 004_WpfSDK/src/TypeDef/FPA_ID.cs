namespace WpfSDK.TypeDef
{
	/// <summary>
	/// Index of the FPAInfo block read by Quareren_GetFPAInfo, one per crop setting.
	/// </summary>
	public enum FPA_ID : int
	{
		FPA_1x1Crop = 0,
		FPA_1x2Crop = 1,
		FPA_1x3Crop = 2,
	}
}
