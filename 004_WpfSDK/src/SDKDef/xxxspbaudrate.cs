/*
 * Baud rate choices stored as the indexes 0 to 6, not as rates; for example, 9600 is stored as 2.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxspbaudrate : byte
        {
            baudrate_2400 = (0),
            baudrate_4800 = (1),
            baudrate_9600 = (2),
            baudrate_19200 = (3),
            baudrate_38400 = (4),
            baudrate_57600 = (5),
            baudrate_115200 = (6),
        }
}
