namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Flag sets (xxxdiscoverflags bits) passed to Quareren_DiscoverCameras.
	/// </summary>
	public static class DiscoverFlags
	{
		public const int NoHeartFreqRestriction = (int)(xxxdiscoverflags.xxxdiscoverflags_broadcast | xxxdiscoverflags.xxxdiscoverflags_multicast | xxxdiscoverflags.xxxdiscoverflags_broadcast2);
		public const int ConfigIp = (int)(xxxdiscoverflags.xxxdiscoverflags_broadcast | xxxdiscoverflags.xxxdiscoverflags_multicast);
	}
}
