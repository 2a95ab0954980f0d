/*
 * Sequential record of six unmanaged pointers followed by two Int32 sizes, passed by ref to
 * SaveFile and ReadCover.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential)]
	public struct TempFrameFile
	{
		public IntPtr ffh;
		public IntPtr custom;
		public IntPtr dfh;
		public IntPtr dfd;
		public IntPtr visiImage;
		public IntPtr coverImage;
		public Int32 visiImageSize;
		public Int32 coverImageSize;
	}
}
