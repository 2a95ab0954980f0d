/*
 * Fixed 128-byte sequential header with frame size, compression, temperature, GPIO and timestamp
 * fields.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 128)]
	public struct DataFrameHeader
	{
		public UInt16 Width;
		public UInt16 Height;
		public UInt32 ComSize;
		public byte DataType;
		public byte ComType;
		public UInt16 Index;
		public UInt16 Slope;
		public Int16 Offset;
		public Int32 FPATemp;
		public Int32 ShellTemp;
		public byte Fixed;
		public byte GpioInput0;
		public byte GpioInput1;
		/// <summary>
		/// pad1 and pad2 fill bytes 27 to 31, so Timestamp starts at byte 32 and ShellTempHW ends
		/// at byte 43.
		/// </summary>
		private byte pad1;
		private Int32 pad2;
		public Int64 Timestamp;
		public Int32 ShellTempHW;
	}
}
