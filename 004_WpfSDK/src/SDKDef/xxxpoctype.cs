/*
 * Byte-sized on/off switch, where zero means none.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxpoctype : byte
        {
            none = (0),
            enable = (1),
        }
}
