using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Serial port use and line settings.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SerialPortInfo
	{
		public xxxspusage Usage;
		public Byte PelcoAddr;
		public xxxspbaudrate BaudRate;
		public xxxspdatabits DataBits;
		public xxxspstopbits StopBits;
		public xxxspparity Parity;
	}
}
