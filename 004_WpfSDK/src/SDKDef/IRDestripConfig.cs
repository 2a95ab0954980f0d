/*
 * 32-byte sequential destripe settings: a type, a frame size, two radius and regular pairs, and
 * two byte fields.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	public struct IRDestripConfig
	{
		/// <summary>
		/// Stored in 16 bits. The seven UInt16 fields and two bytes fill 16 of the 32 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.U2)]
		public UInt16 type; //IRDestripType
		[MarshalAs(UnmanagedType.U2)] public UInt16 width;
		[MarshalAs(UnmanagedType.U2)] public UInt16 height;
		[MarshalAs(UnmanagedType.U2)] public UInt16 s0_radius;
		[MarshalAs(UnmanagedType.U2)] public UInt16 s0_regular;
		[MarshalAs(UnmanagedType.U2)] public UInt16 s1_radius;
		[MarshalAs(UnmanagedType.U2)] public UInt16 s1_regular;
		[MarshalAs(UnmanagedType.U1)] public byte sub_y;
		[MarshalAs(UnmanagedType.U1)] public byte sub_t;
	}
}
