using System;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Win32 window styles for CreateWindowExW.
	/// </summary>
	[Flags]
	public enum WindowStyles : uint
	{
		WS_CLIPCHILDREN = 0x02000000,
		WS_VISIBLE = 0x10000000,
		WS_CHILD = 0x40000000,
	}

	/// <summary>
	/// Win32 extended window styles for CreateWindowExW.
	/// </summary>
	[Flags]
	public enum WindowStylesEx : uint
	{
		WS_EX_LEFT = 0x00000000,
	}
}
