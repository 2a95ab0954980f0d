/*
 * RTSP format choices; None is the zero default, and the others keep their names as they stand.
 */
namespace IRToolPro.ConfigDef {
    public enum RtspFormatType {
        None, HK_Main, DH_Main, AB_Main, XM_Main
    }
}
