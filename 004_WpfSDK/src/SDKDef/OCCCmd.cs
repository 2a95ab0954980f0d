/*
 * Sequential command of three Int32 fields; the constants give Type the values Auto 0, Manual 1
 * and Reload 2.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential)]
	public struct OCCCmd
	{
		public const int OCCCmdType_Auto = 0;
		public const int OCCCmdType_Manual = 1;
		public const int OCCCmdType_Reload = 2;
		public Int32 Type;
		public Int32 TestSaveAfterConfig;
		public Int32 TestIndex;
	};
}
