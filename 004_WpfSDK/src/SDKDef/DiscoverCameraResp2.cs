/*
 * Sequential camera discovery entry holding basic info, a 32-bit address and an unmanaged pointer,
 * pNext.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct DiscoverCameraResp2
	{
		public CameraBasicInfo BasicInfo;
		public UInt32 CameraIp;
		public IntPtr pNext;
	}
}
