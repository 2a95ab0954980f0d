/*
 * Callback that hands over each received frame by reference, together with an error code.
 */
using WpfSDK.SDKDef;

namespace IRToolPro.CoreDef {
    public delegate void DEL_FrameRecved(int errorCode, ref DataFrame dataFrame);
}
