/*
 * Mouse tools for a WPF canvas: one selects, moves and resizes existing items, and the others draw
 * point, line, rectangle, ellipse and polyline measurements. Each tool takes down, move and up
 * events together with the canvas. Creation tools convert canvas positions through the canvas's
 * _D2D.D2T into a reusable xxxmeasure record, build a measure item from it and add that item to
 * the canvas. The item being drawn is kept in a field between events. When drawing ends, the tool
 * normalizes the item, clears the field, sets the canvas tool back to Select, restores the arrow
 * cursor and releases mouse capture.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

namespace WpfSDK.TempCanvasDef
{
    /// <summary>
    /// A left press picks a mode. Resize applies when a handle of an already selected item is hit
    /// (MakeHitTest above zero). Move applies when any item's body is hit (zero). Otherwise the
    /// selection is cleared. The chosen mode stays in effect until mouse up.
    /// </summary>
    public class ToolSelect : ToolBase
    {
        enum SelectMode { None, Resize, Move };
        /// <summary>
        /// Reset on every left press and on every mouse up, so moves outside a gesture are ignored.
        /// </summary>
        SelectMode _selectMode;
        ItemBase _selectedItem;
        /// <summary>
        /// Handle number returned by MakeHitTest, passed back unchanged to MoveHandleTo.
        /// </summary>
        int _selectedHandle;
        /// <summary>
        /// Previous mouse position; Move mode turns it into per-event deltas.
        /// </summary>
        Point _lastPoint;

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            Point point = e.GetPosition(canvas);

            // Cleared first so a mode left from an earlier gesture cannot leak into this one.
            _selectMode = SelectMode.None;

            var itembases = canvas._itemBaseList;
            // This first pass checks only selected items, so grabbing a handle wins over a body
            // hit on another item. The first matching item in list order is used.
            foreach (var it in itembases)
            {
                if (it.IsSelected)
                {
                    int handleHit = it.MakeHitTest(point);
                    if (handleHit > 0)
                    {
                        _selectMode = SelectMode.Resize;
                        _selectedItem = it;
                        _selectedHandle = handleHit;
                        break;
                    }
                }
            }

            if (_selectMode == SelectMode.None)
            {
                // Second pass over all items in list order. The first body hit is selected and
                // dragged, even if later items overlap it.
                foreach (var it in itembases)
                {
                    int hasHit = it.MakeHitTest(point);
                    if (hasHit == 0)
                    {
                        _selectMode = SelectMode.Move;
                        _selectedItem = it;
                        canvas.ItemBase_Select(it);

                        //line /point / rectangle / ellipse / polyline
                        var mtype = SDKDef.xxxmeasuretype.polygon;
                        // Non-measure items keep the polygon default. A measure type whose value
                        // is zero hides the cursor during the drag; any other type shows SizeAll.
                        if( it is MeasureItem )
                            mtype = ((MeasureItem)it).MeasureType;

                        canvas.Cursor = ( mtype == 0 ) ? 
                            System.Windows.Input.Cursors.None : System.Windows.Input.Cursors.SizeAll;
                        break;
                    }
                }
            }


            // Nothing was hit. The selection is cleared and no capture is taken, so OnMouseMove
            // returns early.
            if (_selectMode == SelectMode.None)
            {
                canvas.ItemBase_Select(null);
                return;
            }

            _lastPoint = point;
            // Capture keeps move and up events coming to the canvas while the pointer leaves it
            // mid-drag.
            canvas.CaptureMouse();
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            if (_selectMode == SelectMode.None)
                return;

            Point point = e.GetPosition(canvas);
            // The delta is taken from the last event, not the press. For example, last (10,10) and
            // now (13,8) give Move(3,-2), and _lastPoint then becomes (13,8).
            double dx = point.X - _lastPoint.X;
            double dy = point.Y - _lastPoint.Y;
            _lastPoint = point;

            if (_selectMode == SelectMode.Resize)
            {
                // Resize passes the absolute mouse position, so dx and dy are unused here.
                _selectedItem.MoveHandleTo(_selectedHandle, point);
            }
            else if (_selectMode == SelectMode.Move)
            {
                _selectedItem.Move(dx, dy);
            }
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
            // Only a resize is normalized; a plain move leaves the item as it is.
            if (_selectMode == SelectMode.Resize)
                _selectedItem.Normalize();

            _selectMode = SelectMode.None;
            canvas.ReleaseMouseCapture();

            canvas.Cursor = Cursors.Arrow ;
        }
    }

    /// <summary>
    /// Creates a point on a press, drags its handle 0 while the left button is held, and finishes
    /// on left release by returning the canvas to the Select tool.
    /// </summary>
    public class ToolPoint : ToolBase
    {
        readonly Cursor _cursor;
        SDKDef.xxxmeasure _mo;
        MeasureItem _measure;

        public ToolPoint()
        {
            // The cursor is loaded from an embedded resource once per tool instance and reused by
            // SetCursor.
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/WpfSDK;component/ResourceDef/Point.cur", UriKind.Absolute));
            _cursor = new System.Windows.Input.Cursor(sri.Stream);

            // A template record that is reused for every point this tool creates. Only id and the
            // first two xydata slots are rewritten per click.
            _mo = SDKDef.xxxmeasure.Create() ;
            _mo.measuretype = SDKDef.xxxmeasuretype.point;
            _mo.xydata[2] = 1; //BreakWidth
            _mo.measureflags = SDKDef.xxxmeasureflags.plot_avg;
        }
        public override void SetCursor(TempCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
            var d2t = canvas._D2D;
            Point point = e.GetPosition(canvas);
            // The cast keeps only the low byte, so an id of 300 becomes 44.
            _mo.id = (byte)canvas.LMNewId ;
            // The click position is converted into xydata[0] and xydata[1].
            d2t.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref point);

            _measure = new MeasurePoint(canvas, ref _mo);
            // No button check is made here, so any button creates a point. Only a left release
            // finishes it in OnMouseUp.
            canvas.ItemBase_AddMeasure(_measure);
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            if (_measure == null)
                return;

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed )
            {
                _measure.MoveHandleTo(0, e.GetPosition(canvas));
            }
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            if (_measure != null )
            {
                _measure.Normalize();
                _measure = null ;
            }
            
            canvas.Tool = ToolType.Select ;
            canvas.Cursor = System.Windows.Input.Cursors.Arrow;
            canvas.ReleaseMouseCapture();
        }
    }
    /// <summary>
    /// Two-click drawing. The first left click creates the line, handle 2 then follows the mouse,
    /// and a second left click finishes it. Mouse up does nothing, so the mouse can be released
    /// between clicks.
    /// </summary>
    public class ToolLine : ToolBase
    {
        readonly Cursor _cursor;
        SDKDef.xxxmeasure _mo;
        MeasureItem _measure;

        public ToolLine()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/WpfSDK;component/ResourceDef/Line.cur", UriKind.Absolute));
            _cursor = new System.Windows.Input.Cursor(sri.Stream);

            _mo = SDKDef.xxxmeasure.Create() ;
            _mo.measuretype = SDKDef.xxxmeasuretype.line;
        }
        public override void SetCursor(TempCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return ;

            // A null _measure means no line is in progress, so this click starts one.
            if( _measure == null )
            {
                var d2t = canvas._D2D;
                Point point = e.GetPosition(canvas);
                _mo.id = (byte)canvas.LMNewId;
                d2t.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref point);

                // The second point is offset from the first so the new line never has zero length.
                // With ScaleX 1.5 the offset is 15 canvas units before conversion through D2T.
                point.X += 10 * d2t.ScaleX; //Shortest Distance<10
                point.Y += 10 * d2t.ScaleY;
                d2t.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref point);

                _measure = new MeasureLine(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                // Second click: the line being drawn is finished and the tool hands back to
                // Select.
                _measure.Normalize();
                _measure = null;
                
                canvas.Tool = ToolType.Select ;
                canvas.Cursor = System.Windows.Input.Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            // Before the first click there is nothing to stretch.
            if (_measure == null)
                return;
            var point = e.GetPosition(canvas);

            _measure.MoveHandleTo(2, point);
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }
    /// <summary>
    /// Same two-click flow as ToolLine, but the mouse drives handle 5 of a rectangle measurement
    /// between the clicks.
    /// </summary>
    public class ToolRectangle : ToolBase
    {
        readonly Cursor _cursor;
        SDKDef.xxxmeasure _mo;
        MeasureItem _measure;

        public ToolRectangle()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/WpfSDK;component/ResourceDef/Rectangle.cur", UriKind.Absolute));
            _cursor = new System.Windows.Input.Cursor(sri.Stream);

            _mo = SDKDef.xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.rectangle;
        }
        public override void SetCursor(TempCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            if (_measure == null)
            {
                var d2t = canvas._D2D;
                Point point = e.GetPosition(canvas);
                _mo.id = (byte)canvas.LMNewId;
                d2t.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref point);

                // The same offset as for lines gives the rectangle a non-empty starting size.
                point.X += 10 * d2t.ScaleX; //Shortest Distance<10
                point.Y += 10 * d2t.ScaleY;
                d2t.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref point);

                _measure = new MeasureRectangle( canvas , ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                // Second left click: the rectangle is normalized and control returns to the Select
                // tool.
                _measure.Normalize();
                _measure = null;

                canvas.Tool = ToolType.Select;
                canvas.Cursor = System.Windows.Input.Cursors.Arrow ;
                canvas.ReleaseMouseCapture();
            }
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            if (_measure == null)
                return;
            var point = e.GetPosition(canvas);

            // Handle 5 follows the pointer, resizing the rectangle from its fixed first corner.
            _measure.MoveHandleTo(5, point);
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }
    /// <summary>
    /// Same two-click flow as ToolRectangle, with handle 5 of an ellipse measurement following the
    /// mouse.
    /// </summary>
    public class ToolEllipse : ToolBase
    {
        readonly Cursor _cursor;
        SDKDef.xxxmeasure _mo;
        MeasureItem _measure;

        public ToolEllipse()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/WpfSDK;component/ResourceDef/Ellipse.cur", UriKind.Absolute));
            _cursor = new System.Windows.Input.Cursor(sri.Stream);

            _mo = SDKDef.xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.ellipse;
        }
        public override void SetCursor(TempCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left )
                return;
            if (_measure == null)
            {
                var d2t = canvas._D2D;
                Point point = e.GetPosition(canvas);
                _mo.id = (byte)canvas.LMNewId;
                d2t.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref point);

                // Offset so the initial ellipse bounds are not degenerate before the first move.
                point.X += 10 * d2t.ScaleX; //Shortest Distance<10
                point.Y += 10 * d2t.ScaleY;
                d2t.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref point);

                _measure = new MeasureEllipse(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                // Second left click: the ellipse is finished and Select is restored.
                _measure.Normalize();
                _measure = null;
                
                canvas.Tool = ToolType.Select ;
                canvas.Cursor = System.Windows.Input.Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            if (_measure == null)
                return;
            var point = e.GetPosition(canvas);

            _measure.MoveHandleTo(5, point);
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
        }
    }
    /// <summary>
    /// Left clicks add vertices and the last vertex follows the mouse. A right-button release
    /// finishes the polyline once the record holds at least two points. _isCreating, not a null
    /// _measure, marks a drawing in progress.
    /// </summary>
    public class ToolPolyline : ToolBase
    {
        readonly Cursor _cursor;
        SDKDef.xxxmeasure _mo;
        MeasurePolyline _measure;
        bool _isCreating;

        public ToolPolyline()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/WpfSDK;component/ResourceDef/Line.cur", UriKind.Absolute));
            _cursor = new System.Windows.Input.Cursor(sri.Stream);

            _mo = SDKDef.xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.polyline;
        }

        public override void SetCursor(TempCanvas canvas)
        {
            canvas.Cursor = _cursor;
        }

        public override void OnMouseDown(TempCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left )
                return;

            var d2t = canvas._D2D;
            Point point = e.GetPosition(canvas);

            if ( !_isCreating )
            {
                _isCreating = true;
                _mo.id = (byte)canvas.LMNewId;
                // Starts with two points: the clicked vertex and an offset vertex that then
                // follows the mouse.
                _mo.points = 2;

                d2t.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref point);

                // The offset keeps the first segment from having zero length.
                point.X += 10 * d2t.ScaleX; //Shortest Distance<10
                point.Y += 10 * d2t.ScaleY;
                d2t.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref point);

                _measure = new MeasurePolyline(canvas, ref _mo);
                canvas.ItemBase_AddMeasure(_measure);
            }
            else
            {
                // Later clicks append a vertex. AddPoint returns the new count, kept as a byte in
                // the record.
                _mo.points = (byte)_measure.AddPoint(point);
            }
        }

        public override void OnMouseMove(TempCanvas canvas, MouseEventArgs e)
        {
            if (_isCreating)
            {
                var cur = e.GetPosition(canvas);
                // The last vertex tracks the pointer. Right after the first click, points is 2, so
                // vertex 1 moves.
                _measure.ChangePoint(_mo.points - 1, cur);
            }
        }

        public override void OnMouseUp(TempCanvas canvas, MouseButtonEventArgs e)
        {
            // Left releases are ignored here, so left clicks keep adding vertices until the right
            // button is released.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Right ||
                _mo.points < 2)
                return;

            if ( _isCreating )
            {
                _isCreating = false;
                // Ends vertex addition before the canvas switches back to the Select tool.
                _measure.EndAddPoint();

                canvas.Tool = ToolType.Select ;
                canvas.Cursor = System.Windows.Input.Cursors.Arrow;
                canvas.ReleaseMouseCapture();
            }

            // Normalization runs after finishing, and clearing the field drops the tool's
            // reference to the polyline.
            if ( _measure != null)
            {
                _measure.Normalize();
                _measure = null;
            }
        }
    }
}
