/*
 * Five UInt16 fields fill 10 bytes of a 64-byte sequential denoise record.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 64)]
	public struct IRDenoiseConfig
	{
		public UInt16 type;	//IRDenoiseType
		public UInt16 width;
		public UInt16 height;
		public UInt16 gf_radius;
		public UInt16 gf_regular;
	}
}
