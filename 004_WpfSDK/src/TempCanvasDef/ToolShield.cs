/*
 * Draws a shielded area on the TempCanvas. The first left click puts the click and a seed point 10
 * scaled units away into the first two x/y pairs of _shield and adds a ShieldItem with two points.
 * Later left clicks add vertices, and mouse moves drag the newest one. Unlike the measure tools,
 * the vertex count lives in _pointCount, not in the struct. A right release ends entry once there
 * are three or more points, returns to the select tool and normalizes the item.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

namespace WpfSDK.TempCanvasDef
{
    /// <summary>
    /// Shield tool for TempCanvas: left clicks add vertices, a right release with three or more ends it.
    /// </summary>
    public class ToolShield : ToolBase
    {
        readonly Cursor _cursor;
        SDKDef.xxxshield _shield;
        ShieldItem _item;
        int _pointCount;
        bool _isCreating;

        public ToolShield()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/WpfSDK;component/ResourceDef/Rectangle.cur", UriKind.Absolute));
            _cursor = new Cursor(sri.Stream);

            _shield = SDKDef.xxxshield.Create();
        }

        public override void SetCursor(TempCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            var d2t = canvas._D2D;
            Point point = e.GetPosition(canvas);

            if (!_isCreating)
            {
                _isCreating = true;
                // arr refers to the same array as _shield.xydata, so D2T writes straight into the
                // shield.
                var arr = _shield.xydata;
                d2t.D2T(ref arr[0], ref arr[1], ref point);

                point.X += 10 * d2t.ScaleX;
                point.Y += 10 * d2t.ScaleY;
                d2t.D2T(ref arr[2], ref arr[3], ref point);

                _pointCount = 2;
                _item = new ShieldItem(canvas, ref _shield, 2);
                canvas.ItemBase_AddShield(_item);
            }
            else
            {
                _pointCount = _item.AddPoint(point);
            }
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            if (_isCreating)
                _item.ChangePoint(_pointCount - 1, e.GetPosition(canvas));
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
            // The count check comes before the _isCreating check, so a right release after only
            // the first click is ignored and drawing goes on.
            if (e.ChangedButton != MouseButton.Right || _pointCount < 3)
                return;

            if (_isCreating)
            {
                _isCreating = false;
                _item.EndAddPoint();
                canvas.Tool = ToolType.Select;
                canvas.Cursor = Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }

            if (_item != null)
            {
                _item.Normalize();
                _item = null;
            }
        }
    }
}
