/*
 * GPIO output command of eight bytes: flags picks which outputs to set, and value carries their
 * settings.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct xxxgpiooutput
        {
            /// <summary>
            /// The constants are bits 0 to 4 and take no space in the struct; for example, Light |
            /// Alarm gives flags = 1 | 8 = 9.
            /// </summary>
            public const int ConstFlags_Light = (1 << 0);			//照明灯
            public const int ConstFlags_Ledy = (1 << 1);			//红色LED灯
            public const int ConstFlags_Ledb = (1 << 2);			//蓝色LED灯
            public const int ConstFlags_Alarm = (1 << 3);			//告警
            public const int ConstFlags_Buzz = (1 << 4);			//蜂鸣器
            /// <summary>
            /// Only outputs whose bit is set in flags are chosen.
            /// </summary>
            public int flags;										//输出项标记，见ConstFlags_
            public int value;										//输出值
        }
}
