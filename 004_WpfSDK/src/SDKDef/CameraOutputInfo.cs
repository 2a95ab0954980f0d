/*
 * Mirrors a native video output settings record, so its field order and widths must match the
 * native layout byte for byte.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Video output settings: IR/visible mix, crop, palette, enhancement and H264 encoding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CameraOutputInfo
	{
		public byte MixMode;
		public byte MixRatio;
		public byte EnableHdmi;
		public byte FlipVIS;
		public UInt16 CropX;
		public UInt16 CropY;
		public UInt16 CropWidth;
		public UInt16 CropHeight;
		public UInt16 XStartVIS;
		public UInt16 YStartVIS;
		public byte PaletteType;
		public byte DDELevel;
		public UInt16 XuiDisplayFlags;
		public float Gain;
		public byte FlipIR;
		/// <summary>
		/// This byte fills offset 25, so H264_GopSize starts at 26 and H264_Bitrate at 28, giving
		/// 32 bytes in total.
		/// </summary>
		public byte pad;
		public UInt16 H264_GopSize;
		public UInt32 H264_Bitrate;
	}
}
