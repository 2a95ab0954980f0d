/*
 * Transport for RTSP streams: TCP (the zero default) or UDP.
 */
namespace IRToolPro.ConfigDef {
    public enum RtspTransType {
        TCP,
        UDP
    }
}
