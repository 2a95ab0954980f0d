/*
 * Fixed-size sequential layouts for a custom file record: a timestamp, a 256-byte note, two Int32
 * fields and an inline array of sixteen items.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// 656 is 8 for the timestamp, 256 for the note, 4 and 4 for the two Int32 fields, and 16 items
	/// of 24 bytes (384), matching Cust_FileSize.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 656)]
	public struct CustFile
	{
		public const Int32 Cust_ItemCountMax = 16;
		public const Int32 Cust_FileSize = 656;

		public Int64 timestamp;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] note;
		public Int32 editEnable;
		public Int32 itemCount;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = Cust_ItemCountMax)]
		public CustItem[] itemArray;
	}

	[StructLayout(LayoutKind.Sequential, Size = 24)]
	public struct CustItem
	{
		public float b;
		public float t;
	}
}
