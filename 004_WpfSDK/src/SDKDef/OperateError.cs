namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Outcome of one batch operation on a camera; None and SUCCESS both mean success.
	/// </summary>
	public enum OperateError
	{
		None = 0,
		SUCCESS = 0,
		InvalidCameraId,
		Login,
		SetCameraBasicInfo,
		SetNetworkInfo,
		StoreFactory,
		StoreFactory_NotSupport,
		RestoreFactory,
		Upload,
		Upload_InvalidFile,
		GetTime,
		SetTime,
		GetPluginInfo,
		SetPluginInfo,
		GetGB28181,
		SetGB28181,
		ConfigIP,
	}
}
