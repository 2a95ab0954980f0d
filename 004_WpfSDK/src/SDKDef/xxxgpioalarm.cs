/*
 * Two GPIO alarm entries of value, type and time, each one byte, six bytes in all.
 */
namespace WpfSDK.SDKDef
{
        public struct xxxgpioalarm
        {
            public xxxgpioalarmvalue value0;
            public xxxgpioalarmtype type0;
            public byte time0;
            public xxxgpioalarmvalue value1;
            public xxxgpioalarmtype type1;
            public byte time1;
        }
}
