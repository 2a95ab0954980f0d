/*
 * Serial data bit counts, where each value equals its bit count.
 */
namespace WpfSDK.SDKDef
{
    public enum xxxspdatabits : byte
    {
        databits_5 = 5,
        databits_6 = 6,
        databits_7 = 7,
        databits_8 = 8,
    }
}
