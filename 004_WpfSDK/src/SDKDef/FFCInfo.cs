/*
 * Sequential FFC settings made of frame counts, an enable flag, time and temperature intervals,
 * and related values.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// The fields use 14 bytes, and Size pads the struct to 16.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	public struct FFCInfo
	{
		public byte frames_skipped_after_close;
		public byte frames_accumlated_when_closed;
		public byte frames_skipped_after_open;
		public byte nst_enable;
		public UInt16 time_interval;
		public UInt16 temp_interval;
		public SByte af_rebound;
		public byte fpa_shutter;
		public Int16 nst_delta;
		public UInt16 time_interval_sec;
	}
}
