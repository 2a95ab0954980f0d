/*
 * Zoom factors stored in one byte, where each value equals its factor.
 */
using System.Runtime.CompilerServices;

namespace WpfSDK.SDKDef
{
    public enum ZoomType : byte
    {
        Zoom_1 = 1,
        Zoom_2 = 2,
        Zoom_4 = 4,
    }

}
