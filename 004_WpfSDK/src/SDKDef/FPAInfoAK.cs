using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// One row of the FPAInfoAK table: detector temperature (0.01 units) and its settings.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct AKItem
	{
		public Int16 fpa;
		public byte fos;
		public byte tint;
	}

	/// <summary>
	/// Register settings of the AK detector with a table of ItemCountMax rows.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FPAInfoAK
	{
		public const Int32 ItemCountMax = 7;

		public byte tint;
		public byte dll_trim;
		public byte int_cap;
		public byte ibias;
		public byte ad_gain;
		public byte fos;
		public byte svrd;
		public byte nucr;
		public byte spwr;
		public byte agc_lg_l;
		public byte srd;
		public byte x1_trim_v2;
		public byte x1_xrdm;
		public byte x1_c3;
		public byte x2_srg;
		public byte x2_lg_en;
		public byte x2_adg;
		public byte x2_svrs;
		public byte x2_srsm0;
		public byte x2_srsm1;
		public byte x2_srsm2;
		public byte x3_tos;
		public byte x3_srdm;
		public byte x3_sagcr;
		public byte x3_poc;
		public byte flag;
		public byte item_count;
		public byte pad;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = ItemCountMax)]
		public AKItem[] item_array;

		public static FPAInfoAK Create()
		{
			FPAInfoAK info = new FPAInfoAK();
			info.item_array = new AKItem[ItemCountMax];
			return info;
		}
	}
}
