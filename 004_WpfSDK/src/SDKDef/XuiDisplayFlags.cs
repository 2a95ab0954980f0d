namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Bit values meant to be combined with OR. TvoutInfo.XuiDisplayFlags stores them as a UInt16.
	/// </summary>
	public enum XuiDisplayFlags : int
	{
		XDF_Palette = 1, //伪彩显示
		XDF_TrackHigh = 2, //高亮跟踪
		XDF_TrackLow = 4, //低亮跟踪
		XDF_NoGlobalMax = 8, //全局最高(无框)
		XDF_NoGlobalMin = 16, //全局最低(无框)
		XDF_NoLocalMeasures = 32, //局部测量(图层只显示无效)
	}
}
