/*
 * Draws a polygon measure on the TempCanvas with left clicks and finishes it on a right-button
 * release. The first left click builds a measure with two points, the click and a seed 10 scaled
 * units away, and adds it to the canvas. Later clicks add vertices through AddPoint, and mouse
 * moves drag the newest one. The count AddPoint returns is kept in _mo.points and gates finishing:
 * a right release with fewer than three points is ignored. Finishing ends point entry, returns to
 * the select tool and normalizes the shape.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

namespace WpfSDK.TempCanvasDef
{
    /// <summary>
    /// Polygon tool for TempCanvas: left clicks add vertices, a right release with three or more ends it.
    /// </summary>
    public class ToolPolygon : ToolBase
    {
        readonly Cursor _cursor;
        SDKDef.xxxmeasure _mo;
        MeasurePolygon _measure;
        bool _isCreating;

        public ToolPolygon()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/WpfSDK;component/ResourceDef/Rectangle.cur", UriKind.Absolute));
            _cursor = new Cursor(sri.Stream);

            _mo = SDKDef.xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.polygon;
            _mo.measureflags = SDKDef.xxxmeasureflags.track_max;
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
                _mo.id = (byte)canvas.LMNewId;
                _mo.points = 2;
                d2t.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref point);

                point.X += 10 * d2t.ScaleX;
                point.Y += 10 * d2t.ScaleY;
                d2t.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref point);

                _measure = new MeasurePolygon(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                _mo.points = (byte)_measure.AddPoint(point);
            }
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            // _mo.points - 1 is the newest vertex, so after the first click (points = 2) index 1
            // follows the mouse.
            if (_isCreating)
                _measure.ChangePoint(_mo.points - 1, e.GetPosition(canvas));
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Right || _mo.points < 3)
                return;

            if (_isCreating)
            {
                _isCreating = false;
                _measure.EndAddPoint();
                canvas.Tool = ToolType.Select;
                canvas.Cursor = Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }

            // _measure is cleared after Normalize, so a later right release does nothing until a
            // new polygon is begun.
            if (_measure != null)
            {
                _measure.Normalize();
                _measure = null;
            }
        }
    }
}
