/*
 * Serial parity choices, where none is zero.
 */
namespace WpfSDK.SDKDef
{
    public enum xxxspparity : byte
    {
        none = 0,
        odd = 1,
        even = 2,
    }
}
