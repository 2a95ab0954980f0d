/*
 * 512-byte sequential static configuration: type codes, frame rate, full, crop and video sizes,
 * two FPA temperature factors, and up to ten data formats.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 512)]
	public struct HWSConfig
	{
		public const Int32 ConstSize = 512;
		public const Int32 DataFormatMax = 10;

		public UInt16 StaticType;
		public UInt16 DetType;
		public Int32 FpsNum;
		public Int32 FpsDen;
		public UInt16 Width;
		public UInt16 Height;
		public UInt16 CropWidth;
		public UInt16 CropHeight;
		public UInt16 VideoWidth;
		public UInt16 VideoHeight;
		public Int32 FpaTempSlope;
		public Int32 FpaTempIntercept;
		/// <summary>
		/// Ten 8-byte entries span bytes 32 to 111; DataFormatMax must match SizeConst.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = DataFormatMax, ArraySubType = UnmanagedType.Struct)]
		public HWDataFormat[] FormatArray;
	}
}
