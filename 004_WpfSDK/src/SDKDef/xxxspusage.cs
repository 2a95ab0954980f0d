/*
 * Serial port usage modes, where custom is zero.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxspusage : byte
        {
            custom = (0),
            pelcod = (1),
            pelcop = (2),
            diaocang = (3),
            nmea0813 = (4),
        }
}
