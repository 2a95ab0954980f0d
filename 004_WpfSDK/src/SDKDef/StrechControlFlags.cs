/*
 * Bit flags over stretch settings; SCF_Frame combines every named bit except SCF_PHEStream, and
 * SCF_All sets the low 24 bits.
 */
using System;

namespace WpfSDK.SDKDef
{
	[Flags]
	public enum StrechControlFlags : int
	{
		SCF_StrechType = 1,
		SCF_Denoise = 2,
		SCF_PHEGain = 8,
		SCF_Temp2Gray = 16,
		SCF_PHEStream = 32,
		SCF_DDELevel = 64,
		SCF_ColorTemp = 128,
		SCF_ManEnable = 256,
		SCF_ManTemp0 = 512,
		SCF_ManTemp1 = 1024,
		SCF_SmallTarget = 65536,
		SCF_ZBGW = 8192,
		SCF_Frame = SCF_StrechType | SCF_Denoise | SCF_PHEGain | SCF_Temp2Gray | SCF_DDELevel | SCF_ColorTemp | SCF_ManEnable | SCF_ManTemp0 | SCF_ManTemp1 | SCF_SmallTarget | SCF_ZBGW,
		SCF_All = 0xFFFFFF,
	}
}
