using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// One received frame as native pointers: header (DataFrameHeader), temperature data, bitmap
	/// and H264 data. Valid only during the callback that hands it on.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DataFrame
	{
		public IntPtr Head;
		public IntPtr Temp;
		public IntPtr Bmp;
		public IntPtr H264;
	}
}
