using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Use of the two GPIO inputs and outputs.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GpioInfo
	{
		public xxxgpioinputtype Input0;
		public xxxgpioinputtype Input1;
		public xxxgpiooutputtype Output0;
		public xxxgpiooutputtype Output1;
	}
}
