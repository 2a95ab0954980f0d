/*
 * Sequential settings for two GPIO alarm channels, each with a value, a type and a byte time.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential)]
	public struct GpioAlarm
	{
		public xxxgpioalarmvalue value0;
		public xxxgpioalarmtype type0;
		public byte time0;
		public xxxgpioalarmvalue value1;
		public xxxgpioalarmtype type1;
		public byte time1;
	}
}
