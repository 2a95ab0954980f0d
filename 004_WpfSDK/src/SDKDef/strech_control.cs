/*
 * Holds the image stretch settings in sequential layout for marshalling; Reset writes every field,
 * setting flags to SCF_All alongside the default values.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Image stretch settings; flags names the fields the receiver applies. Temperatures are in
	/// tenths of a degree, colours 0x00RRGGBB.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct strech_control
	{
		public StrechControlFlags flags;
		public StrechType StrechType;
		public byte Temp2Gray;
		public byte DDELevel;
		public byte denoise;
		public float Gain;
		public byte ManEnable;
		public ColorTempType CT_Type;
		public Int16 ManTemp0;
		public Int16 ManTemp1;
		public Int16 CT_Temp0;
		public Int16 CT_Temp1;
		public Int32 CT_Color0;
		public Int32 CT_Color1;
		public byte smalltarget_bg;
		public byte zbgw_gamma;
		public Int16 zbgw_temp_max;

		public void Reset()
		{
			flags = StrechControlFlags.SCF_All;
			StrechType = StrechType.StrechType_PHE;
			Temp2Gray = 0;
			DDELevel = 0;
			denoise = 0;
			Gain = 2.0f;
			ManEnable = 0;
			CT_Type = ColorTempType.None;
			// With temperatures in tenths of a degree, the manual range 200 to 400 is 20.0 to 40.0
			// degrees, and the colour-temperature range uses the same bounds.
			ManTemp0 = 200;
			ManTemp1 = 400;
			CT_Temp0 = 200;
			CT_Temp1 = 400;
			// In the 0x00RRGGBB form, CT_Color0 0x0000FF is pure blue and CT_Color1 0xFF0000 is
			// pure red.
			CT_Color0 = 0x0000FF;
			CT_Color1 = 0xFF0000;
			smalltarget_bg = 50;
			zbgw_gamma = 5;
			zbgw_temp_max = 1500;
		}
	}
}
