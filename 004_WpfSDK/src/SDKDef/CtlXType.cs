/*
 * Int control command codes; GetTime through ExecuteOCC take 0 to 19 by position, so inserting an
 * entry shifts every later code, while SetGpioOutput stays at 128.
 */
namespace WpfSDK.SDKDef
{
	public enum CtlXType : int
	{
		CtlXType_GetTime,
		CtlXType_SetTime,
		CtlXType_GetGear,
		CtlXType_SetGear,
		CtlXType_AutoFocus,
		CtlXType_XfGetConfig,
		CtlXType_XfSetConfig,
		CtlXType_XfGetCur,
		CtlXType_XfMove,
		CtlXType_XfReset,
		CtlXType_XfCheckDelta,
		CtlXType_GetExtBbConfig,
		CtlXType_SetExtBbConfig,
		CtlXType_SyncNTP,
		CtlXType_ExecutePtz,
		CtlXType_SetMouseMea,
		CtlXType_GetCaliSet,
		CtlXType_Xf2AbsMove,
		CtlXType_Xf2RelMove,
		CtlXType_ExecuteOCC,
		CtlXType_SetGpioOutput = 128,
	}
}
