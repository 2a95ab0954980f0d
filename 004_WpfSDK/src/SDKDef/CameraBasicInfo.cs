/*
 * Mirrors a native camera information record, with sequential layout and Ansi text, and formats
 * most of its fields as one labelled line that ends in a newline.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Identity and data settings of a camera, filled by login and GetCameraBasicInfo.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct CameraBasicInfo
	{
		/// <summary>
		/// Each text field is a fixed 32-byte inline buffer holding at most 31 characters plus the
		/// terminating null. Together the six fields take 192 bytes before DataWidth.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String CameraId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String CameraType;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String FPAId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String HardwareId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String SoftwareId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String CameraName;
		public UInt16 DataWidth;
		public UInt16 DataHeight;
		public UInt16 DataFps;
		public UInt16 DataRatio;
		public UInt16 SendRatio;
		/// <summary>
		/// The five UInt16 fields end at offset 202, and these four bytes bring the record to 206
		/// bytes, a multiple of its 2-byte alignment.
		/// </summary>
		public byte DataTransform;
		public byte Filter_Desmear;
		public byte Filter_Median;
		public byte LogLoseFrame;

		public override string ToString()
		{
			return string.Format("CameraId: {0}, CameraType: {1}, CameraName: {2}, FPAId: {3}, HardwareId: {4}, SoftwareId: {5}, Data: {6}x{7}@{8}Hz, DataRatio: {9}, SendRatio: {10}\n",
				CameraId, CameraType, CameraName, FPAId, HardwareId, SoftwareId, DataWidth, DataHeight, DataFps, DataRatio, SendRatio);
		}
	}
}
