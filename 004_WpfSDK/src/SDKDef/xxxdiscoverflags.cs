namespace WpfSDK.SDKDef

{
    /// <summary>
    /// Bit flags that may be combined, e.g. broadcast | multicast = 0x03.
    /// </summary>
    public enum xxxdiscoverflags
    {
        /// <summary>
        /// 广播设置
        /// </summary>
        xxxdiscoverflags_broadcast = 0x01,
        /// <summary>
        /// 组播设置
        /// </summary>
        xxxdiscoverflags_multicast = 0x02,
        /// <summary>
        /// 另一个广播端口
        /// </summary>
        xxxdiscoverflags_broadcast2 = 0x04

    }
}
