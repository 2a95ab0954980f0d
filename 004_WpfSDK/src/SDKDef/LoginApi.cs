/*
 * Two login records with inline fixed-size strings for the address, user name and password; the V2
 * form adds five UInt16 port numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	public struct QuarerenLoginInfo
	{
		/// <summary>
		/// Inline buffers of 128, 32 and 32 characters, so longer values are truncated when
		/// marshaled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public String CameraAddr;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String Username;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String Password;
	}

	public struct QuarerenLoginInfoV2
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public String CameraAddr;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String Username;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String Password;
		/// <summary>
		/// The ports start right after the 192 characters of inline strings.
		/// </summary>
		public UInt16 PortConfig;
		public UInt16 PortTemp;
		public UInt16 PortTempSingle;
		public UInt16 PortVideo;
		public UInt16 PortMix;
	}
}
