/*
 * 512-byte sequential configuration record; its declared fields end at byte 22, and the rest is
 * padding.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 512)]
	public struct HWDConfig
	{
		/// <summary>
		/// Repeats the StructLayout Size, so keep both at 512.
		/// </summary>
		public const Int32 ConstSize = 512;

		public UInt16 StaticType;
		public UInt16 FrameCount;
		public UInt16 VideoEnable;
		public UInt16 ShutterType;
		public UInt16 FocusType;
		public UInt16 CaliType;
		public byte VideoPreset;
		public byte FormatIndex;
		public byte FilterEnable;
		public byte MCaliEnable;
		public Int32 EnableFPATemp;
		public UInt16 BusiType;
	}
}
