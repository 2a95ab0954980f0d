using System;
namespace WpfSDK.WardenCanvasDef
{
    /// <summary>
    /// Controller使用的初始化状态集合
    /// </summary>
    [Flags]
    internal enum WardenCanvasFlags
    {
        None = 0,
        /// <summary>
        /// InfraRed引擎已完成初始化
        /// </summary>
        irInited = (1 << 0),
        /// <summary>
        /// Visible引擎已完成初始化
        /// </summary>
        visInited = (1 << 1),
    }
}
