/*
 * Tool for the live reading. Mouse down and up do nothing, and each move passes the
 * canvas-relative position to the MouseItem, which recomputes and redraws the temperature.
 */
using System.Windows.Input;
using System.Windows;

namespace WpfSDK.WardenCanvasDef
{
    internal class ToolMouse : ToolBase
    {
        private readonly MouseItem _mouseItem;

        public ToolMouse(MouseItem mouseItem)
        {
            _mouseItem = mouseItem;
        }

        public override void OnMouseDown(WardenCanvas canvas,MouseButtonEventArgs e)
        {
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            Point curPos = e.GetPosition(canvas);
            _mouseItem.UpdateData(ref curPos);
        }

        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }
}
