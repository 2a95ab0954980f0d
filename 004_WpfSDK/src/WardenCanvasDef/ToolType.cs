/*
 * Canvas tools; Max must stay last, since its value of 10 counts the entries before it, None
 * included.
 */
namespace WpfSDK.WardenCanvasDef
{
    public enum ToolType
    {
        None = 0,

        Mouse,	//平移图像
        Select,	//标记框选

        Point,
        Line,
        Rectangle,
        Ellipse,
        Polyline,
        /// <summary>
        /// Finishing a polygon needs a separate right double-click event.
        /// </summary>
        Polygon,//注意：需要另外触发"右键双击"事件
        Shield,

        Max				//总数 -- 必须放在后面
    }
}
