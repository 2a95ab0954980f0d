using System;

namespace WpfSDK.TempCanvasDef
{
    /// <summary>
    /// 温度数据源的数据集合
    /// </summary>
    [Flags]
    public enum TempCanvasDataFlags
    {
        /// <summary>
        /// 框选温度图像
        /// </summary>
        Temp = (1 << 0),
        /// <summary>
        /// 框选Bitmap
        /// </summary>
        Bmp = (1 << 1),
        /// <summary>
        /// 来自温度图像的调色板信息
        /// </summary>
        Palette = (1 << 2),
        /// <summary>
        /// 单次测温结果
        /// </summary>
        GMO = (1 << 3),
        /// <summary>
        /// 宏（组合）
        /// </summary>
        Bmp_Palette =(Bmp|Palette),
        /// <summary>
        /// 宏（组合）
        /// </summary>
        All = 0xFFFF,
    }

    

}
