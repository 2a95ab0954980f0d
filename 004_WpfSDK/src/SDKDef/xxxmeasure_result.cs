using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        /// <summary>
        /// Field order and types must match the native result, since three floats are followed by
        /// shorts and then ushorts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct xxxmeasure_result
        {
            /// <summary>
            /// 源自IR镜头的测温结果
            /// </summary>
            public float amin;					//最低温
            /// <summary>
            /// 源自IR镜头的测温结果
            /// </summary>
            public float amax;					//最高温
            /// <summary>
            /// 源自IR镜头的测温结果
            /// </summary>
            public float aavg;					//平均温度

            /// <summary>
            /// 源自融合板的测温
            /// </summary>
            public short min;					//输出给rs485的值：最低值
            /// <summary>
            /// 源自融合板的测温
            /// </summary>
            public short max;					//输出给rs485的值：最高值
            /// <summary>
            /// 源自融合板的测温
            /// </summary>
            public short avg;					//输出给rs485的值：平均值

            /// <summary>
            /// 源自融合板的位置信息
            /// </summary>
            public ushort max_x;				//最高温坐标X
            /// <summary>
            /// 源自融合板的位置信息
            /// </summary>
            public ushort max_y;				//最高温坐标Y
            /// <summary>
            /// 源自融合板的位置信息
            /// </summary>
            public ushort min_x;				//最低温坐标X
            /// <summary>
            /// 源自融合板的位置信息
            /// </summary>
            public ushort min_y;				//最低温坐标Y
        }

}
