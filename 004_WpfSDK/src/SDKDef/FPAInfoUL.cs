using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// One row of the FPAInfoUL table: detector temperature (0.01 units) and its bias codes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ULItem
	{
		public Int16 fpa;
		public UInt16 gsk;
		public UInt16 gfid;
		public UInt16 tint;
	}

	/// <summary>
	/// Bias settings of the UL detector with a table of ItemCountMax rows.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FPAInfoUL
	{
		public const Int32 ItemCountMax = 7;

		public UInt16 gsk;
		public UInt16 gfid;
		public UInt16 vsk;
		public UInt16 vbus;
		public UInt16 tint;
		public UInt16 check_time_min;
		public UInt16 check_vol_min;
		public UInt16 check_tint_min;
		public xxxfpacint cint;
		public byte item_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCountMax)]
		public ULItem[] item_array;

		public static FPAInfoUL Create()
		{
			FPAInfoUL info = new FPAInfoUL();
			info.item_array = new ULItem[ItemCountMax];
			return info;
		}
	}
}
