namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Shutter position sent with CtlType_MoveShutter.
	/// </summary>
	public enum ShutterState : byte
	{
		open = 0,
		shut = 1,
	}
}
