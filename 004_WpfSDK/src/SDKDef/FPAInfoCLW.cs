using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Bias and AD settings of the CLW detector; voltages as raw DAC codes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FPAInfoCLW
	{
		public UInt16 ad_gpol;
		public UInt16 ad_vr;
		public UInt16 ad_vdda;
		public UInt16 ad_vddo;
		public UInt16 ad_subpv;
		public UInt16 ad_vdet;
		public SByte ad_offset0;
		public SByte ad_offset1;
		public SByte ad_offset2;
		public SByte ad_offset3;
		public UInt32 tint;
		public byte origin;
		public byte gain;
	}
}
