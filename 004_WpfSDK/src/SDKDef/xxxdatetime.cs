/*
 * Copies a DateTime's calendar fields into six UInt16 fields in sequential layout, dropping
 * milliseconds and the time zone kind, and prints them zero-padded as year-month-day
 * hour:minute:second.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Camera clock as carried in the CtlX payload.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct xxxdatetime
	{
		public UInt16 year;
		public UInt16 month;
		public UInt16 day;
		public UInt16 hour;
		public UInt16 minute;
		public UInt16 second;

		public static xxxdatetime FromDateTime(DateTime dt)
		{
			xxxdatetime t = new xxxdatetime();
			t.year = (UInt16)dt.Year;
			t.month = (UInt16)dt.Month;
			t.day = (UInt16)dt.Day;
			t.hour = (UInt16)dt.Hour;
			t.minute = (UInt16)dt.Minute;
			t.second = (UInt16)dt.Second;
			return t;
		}

		public override string ToString()
		{
			// D4 and D2 only pad: month 3 prints as 03, and a value wider than its width prints in
			// full.
			return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", year, month, day, hour, minute, second);
		}
	}
}
