/*
 * Alarm state of a business item: None (the zero default) or Alarmed.
 */
namespace IRToolPro.BusiDef {
    public enum XBusiState {
        None, Alarmed
    }
}
