/*
 * Text corner positions, where RightBottom is zero.
 */
namespace WpfSDK.SDKDef
{
    public enum xxxtextpos : byte
    {
        RightBottom = 0,
        RightTop = 1,
        LeftBottom = 2,
        LeftTop = 3,
    }
}
