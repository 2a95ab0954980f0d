/*
 * Modbus enable bits, where TCP_RTU = 2 | 1 = 3 and so includes the TCP bit.
 */
using System.Runtime.CompilerServices;

namespace WpfSDK.SDKDef
{
        public enum xxxmodbus_enable : int
        {
            None = (0),
            TCP = (1 << 0),
            TCP_RTU = ((1 << 1) | TCP),
        }
}
