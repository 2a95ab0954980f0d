namespace WpfSDK.SDKDef
{
    public enum xxxgpioinputtype : byte
    {
        none = 0,
        /// <summary>
        /// 仅查询输入值
        /// </summary>
        check = 1,
        /// <summary>
        /// 捕获输入转换
        /// </summary>
        capture = 2
    }

   
}
