/*
 * A tool that only tracks motion: each move passes the canvas-relative position to the MouseItem
 * shared with TempCanvas, which clears that item when this tool is entered or left, and button
 * presses do nothing.
 */
using System.Windows;
using System.Windows.Input;
namespace WpfSDK.TempCanvasDef
{
    class ToolMouse : ToolBase
    {
        private readonly MouseItem _mouseItem;
        public ToolMouse(MouseItem mouseItem)
        {
            _mouseItem = mouseItem;
        }

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            Point point = e.GetPosition(canvas);
            _mouseItem.UpdateData(ref point);
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }
}
