using System;

namespace WpfSDK.SDKDef

{
    /// <summary>
    /// 测温标记集合
    /// </summary>
    [Flags]
    public enum xxxmeasureflags : byte
    {
        /// <summary>
        /// 追踪最高温度
        /// </summary>
        track_max = (1 << 0),
        /// <summary>
        /// 追踪最低温度
        /// </summary>
        track_min = (1 << 1),
        /// <summary>
        /// 显示最高温标记
        /// </summary>
        plot_max = (1 << 3),
        /// <summary>
        /// 显示最低温标记
        /// </summary>
        plot_min = (1 << 4),
        /// <summary>
        /// 显示平均温标记
        /// </summary>
        plot_avg = (1 << 5),
    }

}
