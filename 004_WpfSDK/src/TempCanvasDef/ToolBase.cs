/*
 * Base for the canvas tools: TempCanvas passes itself with each mouse down, move and up event, and
 * calls SetCursor when the tool is chosen, which shows an arrow unless overridden; wheel handling
 * does nothing by default.
 */
using System.Windows;
using System.Windows.Input;
namespace WpfSDK.TempCanvasDef
{
    public abstract class ToolBase
    {
        public const double LineDelta = 10.0;

        public abstract void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e);

        public abstract void OnMouseMove(TempCanvas canvas, MouseEventArgs e);

        public abstract void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e);
        public virtual void SetCursor(TempCanvas canvas)
        {
            canvas.Cursor = Cursors.Arrow;
        }

        public virtual void OnMouseWheel(TempCanvas canvas, MouseWheelEventArgs e)
        {
        }
    }
}
