/*
 * Mouse-driven drawing tools for a WardenCanvas, each turning a sequence of mouse events into a
 * new measure or shield item on the canvas. Point, line, rectangle and ellipse create their item
 * on a left press, and line, rectangle and ellipse place a second point offset from the first.
 * Polyline, polygon and shield add a vertex per left click, drag the newest vertex on mouse move,
 * and finish on a right-button release once enough vertices exist. When a tool finishes, it
 * normalizes the item, switches the canvas back to the Select tool with an arrow cursor, and
 * releases mouse capture.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;
using WpfSDK.SDKDef;

namespace WpfSDK.WardenCanvasDef
{
    /// <summary>
    /// Places a single point: press creates it, dragging with the left button held moves it, and
    /// any button release finishes it.
    /// </summary>
    public class ToolPoint : ToolBase
    {
        readonly Cursor _cursor;

        /// <summary>
        /// Template for every point this tool creates; it is kept across uses, and only id and the
        /// first two xydata entries are rewritten on each press.
        /// </summary>
        xxxmeasure _mo;

        MeasureItem _measure;

        /// <summary>
        /// Loads the cursor from a pack URI in the WpfSDK assembly, so the Point.cur resource must
        /// be compiled into that assembly or construction fails.
        /// </summary>
        public ToolPoint()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/WpfSDK;component/ResourceDef/Point.cur"));
            _cursor = new Cursor(sri.Stream);

            _mo = xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.point;
            _mo.xydata[2] = 1;
        }

        public override void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        /// <summary>
        /// No button check here, so a press of any mouse button starts a point.
        /// </summary>
        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            var wcd = canvas._D2D;
            var p = e.GetPosition(canvas);
            // The cast keeps only the low 8 bits of LMNewId.
            _mo.id = (byte)canvas.LMNewId;
            // D2T converts the canvas position p and writes the result into xydata[0] and
            // xydata[1], the point's stored position.
            wcd.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref p);

            _measure = new MeasurePoint(canvas, ref _mo);
            canvas.ItemBase_AddMeasure(_measure);
        }

        /// <summary>
        /// Dragging only happens between a press and its release, because OnMouseUp clears
        /// _measure.
        /// </summary>
        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_measure == null)
                return;

            if (e.LeftButton == MouseButtonState.Pressed)
                _measure.MoveHandleTo(0, e.GetPosition(canvas));
        }

        /// <summary>
        /// Ends the tool even if no point was created, so a stray release still returns the canvas
        /// to Select.
        /// </summary>
        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (_measure != null)
            {
                _measure.Normalize();
                _measure = null;
            }
            canvas.Tool = ToolType.Select;
            canvas.Cursor = Cursors.Arrow;
            canvas.ReleaseMouseCapture();
        }
    }

    /// <summary>
    /// Draws a line in two clicks: the first left press creates it, mouse moves drag its end, and
    /// the second left press finishes it.
    /// </summary>
    public class ToolLine : ToolBase
    {
        readonly Cursor _cursor;

        xxxmeasure _mo;

        MeasureItem _measure;

        public ToolLine()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/WpfSDK;component/ResourceDef/Line.cur"));
            _cursor = new Cursor(sri.Stream);

            _mo = xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.line;
            _mo.measureflags = xxxmeasureflags.track_max;
        }

        public override void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        /// <summary>
        /// _measure doubles as the state flag: null means waiting for the first click, non-null
        /// means the next left click finishes the line.
        /// </summary>
        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            if (_measure == null)
            {
                var wcd = canvas._D2D;
                var pos = e.GetPosition(canvas);
                _mo.id = (byte)canvas.LMNewId;
                wcd.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref pos);

                // Offsets the second endpoint from the first so the new line never has zero
                // length. For example, with irScaleX and irScaleY both 1, a press at (50, 40) puts
                // the end at (60, 50) before conversion.
                pos.X += 10 * wcd.irScaleX;
                pos.Y += 10 * wcd.irScaleY;
                wcd.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref pos);

                _measure = new MeasureLine(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                _measure.Normalize();
                _measure = null;
                canvas.Tool = ToolType.Select;
                canvas.Cursor = Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_measure == null)
                return;
            // Handle 2 is the line's moving end; the start stays where the first click placed it.
            _measure.MoveHandleTo(2, e.GetPosition(canvas));
        }

        /// <summary>
        /// Left empty because the line finishes on the second press, not on a release.
        /// </summary>
        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }

    /// <summary>
    /// Same two-click flow as ToolLine, producing a MeasureRectangle and dragging handle 5 instead
    /// of handle 2.
    /// </summary>
    public class ToolRectangle : ToolBase
    {
        readonly Cursor _cursor;

        xxxmeasure _mo;

        MeasureItem _measure;

        public ToolRectangle()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/WpfSDK;component/ResourceDef/Rectangle.cur"));
            _cursor = new Cursor(sri.Stream);

            _mo = xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.rectangle;
            _mo.measureflags = xxxmeasureflags.track_max;
        }

        public override void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            if (_measure == null)
            {
                var wcd = canvas._D2D;
                var pos = e.GetPosition(canvas);
                _mo.id = (byte)canvas.LMNewId;
                wcd.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref pos);

                // Gives the rectangle a small non-zero initial size, 10 units scaled by irScaleX
                // and irScaleY, before the mouse moves.
                pos.X += 10 * wcd.irScaleX;
                pos.Y += 10 * wcd.irScaleY;
                wcd.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref pos);

                _measure = new MeasureRectangle(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                _measure.Normalize();
                _measure = null;
                canvas.Tool = ToolType.Select;
                canvas.Cursor = Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_measure == null)
                return;
            // Handle 5 is the one the mouse drags while the rectangle is being sized; the first
            // click fixes the opposite point.
            _measure.MoveHandleTo(5, e.GetPosition(canvas));
        }

        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }

    /// <summary>
    /// Same two-click flow as ToolRectangle, producing a MeasureEllipse and also dragging handle 5.
    /// </summary>
    public class ToolEllipse : ToolBase
    {
        readonly Cursor _cursor;

        xxxmeasure _mo;

        MeasureItem _measure;

        public ToolEllipse()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/WpfSDK;component/ResourceDef/Ellipse.cur"));
            _cursor = new Cursor(sri.Stream);

            _mo = xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.ellipse;
            _mo.measureflags = xxxmeasureflags.track_max;
        }

        public override void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            if (_measure == null)
            {
                var wcd = canvas._D2D;
                var pos = e.GetPosition(canvas);
                _mo.id = (byte)canvas.LMNewId;
                wcd.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref pos);

                pos.X += 10 * wcd.irScaleX;
                pos.Y += 10 * wcd.irScaleY;
                wcd.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref pos);

                _measure = new MeasureEllipse(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                _measure.Normalize();
                _measure = null;
                canvas.Tool = ToolType.Select;
                canvas.Cursor = Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_measure == null)
                return;
            // Uses the same handle index as ToolRectangle, so the ellipse resizes the same way as
            // the rectangle.
            _measure.MoveHandleTo(5, e.GetPosition(canvas));
        }

        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }

    /// <summary>
    /// Builds an open polyline: each left click adds a vertex, the newest vertex follows the mouse,
    /// and a right-button release finishes once at least 2 points exist.
    /// </summary>
    public class ToolPolyline : ToolBase
    {
        readonly Cursor _cursor;

        xxxmeasure _mo;

        MeasurePolyline _measure;

        /// <summary>
        /// True from the first left click until the right-button release that finishes the shape;
        /// it chooses between starting a new polyline and adding a vertex.
        /// </summary>
        bool _isCreating;

        public ToolPolyline()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/WpfSDK;component/ResourceDef/Line.cur"));
            _cursor = new Cursor(sri.Stream);

            _mo = xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.polyline;
            _mo.measureflags = xxxmeasureflags.track_max;
        }

        public override void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            var wcd = canvas._D2D;
            var pos = e.GetPosition(canvas);

            if (!_isCreating)
            {
                _isCreating = true;
                _mo.id = (byte)canvas.LMNewId;
                // Starts with 2 points so there is already a segment whose end can follow the
                // mouse.
                _mo.points = 2;
                wcd.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref pos);

                pos.X += 10 * wcd.irScaleX;
                pos.Y += 10 * wcd.irScaleY;
                wcd.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref pos);

                _measure = new MeasurePolyline(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                // AddPoint returns the new vertex count, which is written back so OnMouseMove
                // drags the newest vertex.
                _mo.points = (byte)_measure.AddPoint(pos);
            }
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_isCreating)
            {
                var pos = e.GetPosition(canvas);
                // Index points - 1 is the newest vertex. For example, with points = 3 the mouse
                // moves vertex 2 while vertices 0 and 1 stay fixed.
                _measure.ChangePoint(_mo.points - 1, pos);
            }
        }

        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            // Only a right-button release can finish the shape; left releases are ignored so
            // clicks keep adding vertices.
            if (e.ChangedButton != MouseButton.Right)
                return;

            // A polyline needs at least 2 points, so a right release before that leaves the tool
            // in creation mode.
            if (_mo.points < 2)
                return;

            if (_isCreating)
            {
                _isCreating = false;

                // EndAddPoint runs before Normalize, so the vertex list is closed off before the
                // item is normalized.
                _measure.EndAddPoint();
                canvas.Tool = ToolType.Select;
                canvas.Cursor = Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }

            if (_measure != null)
            {
                _measure.Normalize();
                _measure = null;
            }
        }

    }

    /// <summary>
    /// Polygon version of ToolPolyline with the same click flow, except that it needs at least 3
    /// points before a right release can finish it.
    /// </summary>
    public class ToolPolygon : ToolBase
    {
        readonly Cursor _cursor;

        xxxmeasure _mo;

        MeasurePolygon _measure;

        bool _isCreating;

        public ToolPolygon()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/WpfSDK;component/ResourceDef/Rectangle.cur"));
            _cursor = new Cursor(sri.Stream);

            _mo = xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.polygon;
            _mo.measureflags = xxxmeasureflags.track_max;
        }

        public override void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            var wcd = canvas._D2D;
            var pos = e.GetPosition(canvas);

            if (!_isCreating)
            {
                _isCreating = true;
                _mo.id = (byte)canvas.LMNewId;
                _mo.points = 2;
                wcd.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref pos);

                pos.X += 10 * wcd.irScaleX;
                pos.Y += 10 * wcd.irScaleY;
                wcd.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref pos);

                _measure = new MeasurePolygon(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                _mo.points = (byte)_measure.AddPoint(pos);
            }
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_isCreating)
            {
                var pos = e.GetPosition(canvas);
                _measure.ChangePoint(_mo.points - 1, pos);
            }
        }

        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Right)
                return;

            // A closed polygon needs 3 vertices. Since creation starts at 2, at least one more
            // left click is needed before a right release ends the tool.
            if (_mo.points < 3)
                return;

            if (_isCreating)
            {
                _isCreating = false;

                _measure.EndAddPoint();
                canvas.Tool = ToolType.Select;
                canvas.Cursor = Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }

            if (_measure != null)
            {
                _measure.Normalize();
                _measure = null;
            }
        }

    }

    /// <summary>
    /// Draws a shield outline with the polygon click flow, but it stores its vertices in an
    /// xxxshield and adds the result with ItemBase_AddShield.
    /// </summary>
    public class ToolShield : ToolBase
    {
        readonly Cursor _cursor;

        /// <summary>
        /// Shield template reused across uses; the first click rewrites only xydata[0..3].
        /// </summary>
        xxxshield _shield;

        ShieldItem _item;

        /// <summary>
        /// Vertex count kept here because the shield template has no points field in the shown
        /// code. It starts at 2 and afterwards takes whatever AddPoint returns.
        /// </summary>
        int _pointCount;

        bool _isCreating;

        public ToolShield()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/WpfSDK;component/ResourceDef/Rectangle.cur"));
            _cursor = new Cursor(sri.Stream);

            _shield = xxxshield.Create();
        }

        public override void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            var wcd = canvas._D2D;
            var pos = e.GetPosition(canvas);

            if (!_isCreating)
            {
                _isCreating = true;
                // arr refers to the shield's xydata, so D2T writes the two starting vertices
                // straight into it.
                var arr = _shield.xydata;
                wcd.D2T(ref arr[0], ref arr[1], ref pos);

                pos.X += 10 * wcd.irScaleX;
                pos.Y += 10 * wcd.irScaleY;
                wcd.D2T(ref arr[2], ref arr[3], ref pos);

                _pointCount = 2;

                // The 2 tells ShieldItem how many vertices of the template are filled in, matching
                // _pointCount.
                _item = new ShieldItem(canvas, ref _shield, 2);
                canvas.ItemBase_AddShield(_item);
            }
            else
            {
                _pointCount = _item.AddPoint(pos);
            }
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_isCreating)
            {
                var pos = e.GetPosition(canvas);
                // Drags the newest vertex, index _pointCount - 1, just as the polygon tool does.
                _item.ChangePoint(_pointCount - 1, pos);
            }
        }

        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Right)
                return;

            // As with polygons, at least 3 vertices are needed before a right release finishes the
            // shield.
            if (_pointCount < 3)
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
