using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Settings block of the GD detector; only its integration time is named.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FPAInfoGD
	{
		public UInt16 tint;
	}
}
