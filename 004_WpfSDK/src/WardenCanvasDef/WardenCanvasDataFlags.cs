using System;

namespace WpfSDK.WardenCanvasDef
{
    /// <summary>
    /// 温度数据源的数据集合
    /// </summary>
    [Flags]
    public enum WardenCanvasDataFlags
    {
        /// <summary>
        /// 来自温度图像的调色板信息
        /// </summary>
        Palette = (1 << 0),
    }


}
