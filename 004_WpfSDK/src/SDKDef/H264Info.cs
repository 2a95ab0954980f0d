using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Picture size and frame rate (fpsNum / fpsDen) given to the H264 encoder.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct H264Info
	{
		public UInt16 width;
		public UInt16 height;
		public UInt16 fpsNum;
		public UInt16 fpsDen;
	}
}
