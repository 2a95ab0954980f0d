namespace WpfSDK.SDKDef
{
    public enum xxxgpioalarmvalue : byte	//置位
    {
        /// <summary>
        /// Note the inverted meaning: low sets the output and high resets it.
        /// </summary>
        low = 0,//low表示置位
        high = 1,	//high表示复位
        ignore = 2//忽略
    }


}
