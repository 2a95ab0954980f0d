/*
 * 8-byte record of a frame size and a frame rate given as FpsNum over FpsDen, such as 25 over 1.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	public struct HWDataFormat
	{
		public UInt16 Width;
		public UInt16 Height;
		public UInt16 FpsNum;
		public UInt16 FpsDen;
	}
}
