/*
 * Names of the custom icons: file search, IR/visible, eight PTZ directions, four drawing tools,
 * and temperature and video streams.
 */
namespace IRToolPro.ResourceDef {
    public enum MyIconKind {
        file_search,
        ir_vis,
        ptz_down,
        ptz_downleft,
        ptz_downright,
        ptz_left,
        ptz_right,
        ptz_up,
        ptz_upleft,
        ptz_upright,
        temp_stream,
        tool_point,
        tool_polygon,
        tool_polyline,
        tool_shield,
        video_stream
    }
}
