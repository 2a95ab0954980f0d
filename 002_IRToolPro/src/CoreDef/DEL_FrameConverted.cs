/*
 * Callback for conversion progress, carrying an error code and a frame index.
 */
namespace IRToolPro.CoreDef {
    public delegate void DEL_FrameConverted(int errorCode, int frameIndex);
}
