using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Detector bias settings as raw DAC codes (see CameraInfoStatic.AD5625R_SENSITIVITY).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FPAInfo
	{
		public UInt16 gsk;
		public UInt16 gfid;
		public UInt16 vsk;
		public UInt16 vbus;
		public UInt16 tint;
		public xxxfpacint cint;

		public override string ToString()
		{
			return string.Format("gsk: {0}, gfid: {1}, vsk: {2}, vbus: {3}, tint: {4}, cint: {5}\n", gsk, gfid, vsk, vbus, tint, (int)cint);
		}
	}
}
