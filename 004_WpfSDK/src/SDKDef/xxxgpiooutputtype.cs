/*
 * Byte-sized output state, where close is zero and open is one.
 */
namespace WpfSDK.SDKDef
{
    public enum xxxgpiooutputtype : byte
    {
        close = 0,
        open = 1
    }
}
