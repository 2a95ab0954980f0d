/*
 * Stop bit choices stored as indexes, so one stop bit is 0 and two is 1.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxspstopbits : byte
        {
            stopbits_1 = (0),
            stopbits_2 = (1),
        }
}
