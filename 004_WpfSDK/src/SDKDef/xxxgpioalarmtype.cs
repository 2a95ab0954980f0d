namespace WpfSDK.SDKDef
{
    public enum xxxgpioalarmtype : byte	//释放
    {
        manual = 0,//手动释放
        auto = 1	//自动释放,param为延时秒数
    }


}
