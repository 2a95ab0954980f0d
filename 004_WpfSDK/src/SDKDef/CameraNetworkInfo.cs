/*
 * Mirrors a native network settings record and prints it with each address rendered by
 * QuarerenUtil.uint2str and the MAC shown as colon-separated hex.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Network settings of a camera; addresses are IPv4 with the first octet in the low byte (see QuarerenUtil.uint2str).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CameraNetworkInfo
	{
		/// <summary>
		/// This bool is marshaled as a single byte instead of the 4-byte default, so StaticIp
		/// follows at offset 4 after three bytes of padding.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)]
		public Boolean UseStaticIp;
		public UInt32 StaticIp;
		public UInt32 SubnetMask;
		public UInt32 Gateway;
		public UInt32 Dns;
		public UInt32 Dns2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public byte[] MacAddr;
		public UInt16 Mtu;

		/// <summary>
		/// Use this instead of new so that MacAddr is a 6-byte array. A default instance leaves it
		/// null, and ToString then prints an empty MAC.
		/// </summary>
		public static CameraNetworkInfo create()
		{
			CameraNetworkInfo info = new CameraNetworkInfo();
			info.MacAddr = new byte[6];
			return info;
		}

		public override string ToString()
		{
			string mac = (MacAddr != null && MacAddr.Length == 6) ? BitConverter.ToString(MacAddr).Replace('-', ':') : "";
			return string.Format("UseStaticIp: {0}, StaticIp: {1}, SubnetMask: {2}, Gateway: {3}, Dns: {4}, Dns2: {5}, MacAddr: {6}, Mtu: {7}\n",
				UseStaticIp, QuarerenUtil.uint2str(StaticIp), QuarerenUtil.uint2str(SubnetMask), QuarerenUtil.uint2str(Gateway),
				QuarerenUtil.uint2str(Dns), QuarerenUtil.uint2str(Dns2), mac, Mtu);
		}
	}
}
