/*
 * Interactive shapes drawn over a temperature canvas, each keeping its outline in display
 * coordinates and mirroring it into the xydata array of its xxxmeasure or xxxshield record through
 * the canvas converter (T2D when building, D2T on every change). Every edit (Move, MoveHandleTo,
 * AddPoint, ChangePoint) follows one order: change the display points, call ChangeGeometry to sync
 * xydata and rebuild the bounds and path, then call UpdateData so QuarerenAlg.mtGetResult refills
 * _mr from the updated record. Handles are numbered from 1, and HandleCount, GetHandleCenter,
 * GetHandleCursor and MoveHandleTo must agree on that numbering. ShieldItem draws a filled masking
 * quadrilateral, and MouseItem reuses a point record to label the temperature and pixel position
 * under the cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WpfSDK;
using WpfSDK.SDKDef;

namespace WpfSDK.TempCanvasDef
{
    /// <summary>
    /// A single-point measurement drawn as a cross with an open centre. It has no handles, so it
    /// changes place only through Move or through MoveHandleTo, which accepts any handle number.
    /// </summary>
    public class MeasurePoint : MeasureItem
    {
        /// <summary>
        /// Display position of the point; xydata[0] and xydata[1] are its record coordinates.
        /// </summary>
        private Point _position;

        /// <summary>
        /// Taken from xydata[2] by the single-value T2D overload. Drawing never reads it, but
        /// ChangeGeometry passes it back to D2T so the pair stays in step.
        /// </summary>
        private double _radius;

        /// <summary>
        /// Endpoints of four arm segments: even indices are the inner ends at Const_CrossRadius,
        /// and odd indices are the outer ends at Const_CrossRadius2.
        /// </summary>
        private readonly Point[] _crossPoints;

        /// <summary>
        /// Inner arm offset, which leaves a 5-unit gap around the centre where no line is drawn.
        /// </summary>
        private const double Const_CrossRadius = 5;

        /// <summary>
        /// Outer arm offset. The 27-unit bounding square in ChangeGeometry is 2 × 13 + 1, so it
        /// covers the whole cross.
        /// </summary>
        private const double Const_CrossRadius2 = 13;

        /// <summary>
        /// Reads position and radius from the record, allocates the cross buffer, then runs
        /// ChangeGeometry so bounds and arms exist before the first draw. _crossPoints must be
        /// allocated before that call, because ChangeCross writes into it.
        /// </summary>
        public MeasurePoint(TempCanvas canvas, ref xxxmeasure mo)
            : base(canvas, ref mo)
        {
            _canvasD2D.T2D(_mo.xydata[0], _mo.xydata[1], ref _position);
            _canvasD2D.T2D(_mo.xydata[2], ref _radius);
            _crossPoints = new Point[8];
            ChangeGeometry();
        }

        /// <summary>
        /// Record coordinates as "x,y". It is re-announced through OnPropertyChanged on every
        /// geometry change, so bound views see each move.
        /// </summary>
        public string MeasureXY => $"{_mo.xydata[0]},{_mo.xydata[1]}";

        /// <summary>
        /// Syncs position and radius into the record, then rebuilds the bounding square and cross
        /// arms around the position. Example: a point at (100, 50) gives a rectangle from (87, 37)
        /// sized 27 × 27.
        /// </summary>
        protected override void ChangeGeometry()
        {
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref _position);
            _canvasD2D.D2T(ref _mo.xydata[2], ref _radius);

            _geometryRect.X = _position.X - Const_CrossRadius2;
            _geometryRect.Y = _position.Y - Const_CrossRadius2;
            _geometryRect.Width = 27;
            _geometryRect.Height = 27;
            _geometryStart = _position;

            ChangeCross();

            OnPropertyChanged("MeasureXY");

            // Runs after _geometryRect and _geometryStart are final, so the base step sees the
            // finished bounds.
            base.ChangeGeometry();
        }

        /// <summary>
        /// Shifts by the drag delta and rebuilds geometry before recomputing the result, because
        /// mtGetResult reads the record coordinates that ChangeGeometry has just written.
        /// </summary>
        public override void Move(double deltaX, double deltaY)
        {
            _position.X += deltaX;
            _position.Y += deltaY;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Fills arms left, up, right and down from the centre. Example: at (100, 50) the left arm
        /// runs from x 95 to 87, and the top arm from y 45 to 37.
        /// </summary>
        private void ChangeCross()
        {
            _crossPoints[0].X = _position.X - Const_CrossRadius;
            _crossPoints[0].Y = _position.Y;
            _crossPoints[1].X = _position.X - Const_CrossRadius2;
            _crossPoints[1].Y = _position.Y;
            _crossPoints[2].X = _position.X;
            _crossPoints[2].Y = _position.Y - Const_CrossRadius;
            _crossPoints[3].X = _position.X;
            _crossPoints[3].Y = _position.Y - Const_CrossRadius2;
            _crossPoints[4].X = _position.X + Const_CrossRadius;
            _crossPoints[4].Y = _position.Y;
            _crossPoints[5].X = _position.X + Const_CrossRadius2;
            _crossPoints[5].Y = _position.Y;
            _crossPoints[6].X = _position.X;
            _crossPoints[6].Y = _position.Y + Const_CrossRadius;
            _crossPoints[7].X = _position.X;
            _crossPoints[7].Y = _position.Y + Const_CrossRadius2;
        }

        /// <summary>
        /// Zero handles. The two handle methods below still answer any number, since they ignore
        /// it.
        /// </summary>
        public override int HandleCount => 0;

        public override void GetHandleCenter(int handleNumber, ref Point handleCenter) => handleCenter = _position;

        public override Cursor GetHandleCursor(int handleNumber) => Cursors.Arrow;

        /// <summary>
        /// Every handle number does the same thing: it places the point at the given position and
        /// recomputes.
        /// </summary>
        public override void MoveHandleTo(int handleNumber, Point point)
        {
            _position = point;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Each arm is stroked twice, background pen first and foreground pen on top, so the
        /// foreground line lies over a wider or contrasting underlay.
        /// </summary>
        protected override void DrawMeasure(DrawingContext dc)
        {
            Pen pen = CanvasStatic.PenGeometryBk;
            dc.DrawLine(pen, _crossPoints[0], _crossPoints[1]);
            dc.DrawLine(pen, _crossPoints[4], _crossPoints[5]);
            dc.DrawLine(pen, _crossPoints[2], _crossPoints[3]);
            dc.DrawLine(pen, _crossPoints[6], _crossPoints[7]);
            pen = CanvasStatic.PenGeometryFg;
            dc.DrawLine(pen, _crossPoints[0], _crossPoints[1]);
            dc.DrawLine(pen, _crossPoints[4], _crossPoints[5]);
            dc.DrawLine(pen, _crossPoints[2], _crossPoints[3]);
            dc.DrawLine(pen, _crossPoints[6], _crossPoints[7]);
        }

        public override void UpdateData()
        {
            // Refills _mr from the current record and the canvas data handles. Every measure type
            // repeats this call before handing over to the base update.
            QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);
            base.UpdateData();
        }
    }

    /// <summary>
    /// A straight-line measurement between two ends. Handle 1 is the start, and every other number
    /// maps to the end.
    /// </summary>
    public class MeasureLine : MeasureItem
    {
        private Point _start;

        private Point _end;

        public MeasureLine(TempCanvas canvas, ref xxxmeasure mo)
            : base(canvas, ref mo)
        {
            // The start comes from xydata[0..1] and the end from xydata[2..3].
            _canvasD2D.T2D(_mo.xydata[0], _mo.xydata[1], ref _start);
            _canvasD2D.T2D(_mo.xydata[2], _mo.xydata[3], ref _end);
            ChangeGeometry();
        }

        /// <summary>
        /// Syncs both ends into xydata and builds an axis-aligned bounding box whatever the line's
        /// direction. Example: start (40, 10) and end (20, 30) give X 20, Width 20, Y 10, Height
        /// 20.
        /// </summary>
        protected override void ChangeGeometry()
        {
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref _start);
            _canvasD2D.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref _end);
            if (_start.X <= _end.X)
            {
                _geometryRect.X = _start.X;
                _geometryRect.Width = _end.X - _start.X;
            }
            else
            {
                _geometryRect.X = _end.X;
                _geometryRect.Width = _start.X - _end.X;
            }
            if (_start.Y <= _end.Y)
            {
                _geometryRect.Y = _start.Y;
                _geometryRect.Height = _end.Y - _start.Y;
            }
            else
            {
                _geometryRect.Y = _end.Y;
                _geometryRect.Height = _start.Y - _end.Y;
            }
            // _geometryStart follows the start end, not the top-left corner of the box.
            _geometryStart = _start;
            base.ChangeGeometry();
        }

        /// <summary>
        /// Hit test along the stroke with an 8-unit pen, so a click within about 4 units of the
        /// line counts. A new geometry and pen are built on each call.
        /// </summary>
        public override bool Contains(Point point)
        {
            LineGeometry line = new LineGeometry(_start, _end);
            return line.StrokeContains(new Pen(Brushes.Black, 8), point);
        }

        public override void Move(double deltaX, double deltaY)
        {
            _start.X += deltaX;
            _start.Y += deltaY;
            _end.X += deltaX;
            _end.Y += deltaY;
            ChangeGeometry();
            UpdateData();
        }

        public override int HandleCount => 2;

        /// <summary>
        /// Handle 1 returns the start; every other number, in range or not, falls back to the end.
        /// </summary>
        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            switch (handleNumber)
            {
                case 1:
                    handleCenter = _start;
                    break;
                default:
                    handleCenter = _end;
                    break;
            }
        }

        /// <summary>
        /// Both real handles show the move-all cursor; any other number gets the arrow.
        /// </summary>
        public override Cursor GetHandleCursor(int handleNumber)
        {
            switch (handleNumber)
            {
                case 1:
                case 2:
                    return Cursors.SizeAll;
                default:
                    return Cursors.Arrow;
            }
        }

        /// <summary>
        /// Uses the same mapping as GetHandleCenter (1 is the start, anything else the end), then
        /// rebuilds geometry before recomputing the result.
        /// </summary>
        public override void MoveHandleTo(int handleNumber, Point point)
        {
            switch (handleNumber)
            {
                case 1:
                    _start = point;
                    break;
                default:
                    _end = point;
                    break;
            }
            ChangeGeometry();
            UpdateData();
        }

        protected override void DrawMeasure(DrawingContext dc)
        {
            Pen pen = CanvasStatic.PenGeometryBk;
            dc.DrawLine(pen, _start, _end);
            pen = CanvasStatic.PenGeometryFg;
            dc.DrawLine(pen, _start, _end);
        }

        public override void UpdateData()
        {
            QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);
            base.UpdateData();
        }
    }

    /// <summary>
    /// Edge-based logic shared by the rectangle and the ellipse. It keeps four edges in display
    /// units and eight resize handles numbered clockwise from the top-left corner.
    /// </summary>
    public abstract class MeasureRectangleBase : MeasureItem
    {
        /// <summary>
        /// _left and _top pair with xydata[0..1]; _right and _bottom pair with xydata[2..3].
        /// </summary>
        protected double _left;

        protected double _top;

        protected double _right;

        protected double _bottom;

        public MeasureRectangleBase(TempCanvas canvas, ref xxxmeasure mo)
            : base(canvas, ref mo)
        {
            _canvasD2D.T2D(_mo.xydata[0], _mo.xydata[1], ref _left, ref _top);
            _canvasD2D.T2D(_mo.xydata[2], _mo.xydata[3], ref _right, ref _bottom);
            ChangeGeometry();
        }

        /// <summary>
        /// When a drag carries an edge past its opposite, the near edge is set equal to the far
        /// one, so width and height never go negative. Example: left 120 and right 100 become left
        /// 100 with width 0. The corrected edges are then synced into xydata.
        /// </summary>
        protected override void ChangeGeometry()
        {
            if (_left > _right)
            {
                _left = _right;
            }
            if (_top > _bottom)
            {
                _top = _bottom;
            }
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref _left, ref _top);
            _canvasD2D.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref _right, ref _bottom);
            _geometryRect.X = _left;
            _geometryRect.Width = _right - _left;
            _geometryRect.Y = _top;
            _geometryRect.Height = _bottom - _top;
            _geometryStart.X = _left;
            _geometryStart.Y = _top;
            base.ChangeGeometry();
        }

        /// <summary>
        /// Shifts all four edges by the same amount, which keeps the size unchanged.
        /// </summary>
        public override void Move(double deltaX, double deltaY)
        {
            _left += deltaX;
            _right += deltaX;
            _top += deltaY;
            _bottom += deltaY;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Swaps crossed edges instead of collapsing them. It touches only the edge fields; bounds
        /// and record keep their old values until the next ChangeGeometry.
        /// </summary>
        public override void Normalize()
        {
            if (_left > _right)
            {
                var temp = _left;
                _left = _right;
                _right = temp;
            }
            if (_top > _bottom)
            {
                var temp = _top;
                _top = _bottom;
                _bottom = temp;
            }
        }

        public override int HandleCount => 8;

        /// <summary>
        /// Handles 1, 3, 5 and 7 are the corners (top-left, top-right, bottom-right, bottom-left);
        /// 2, 4, 6 and 8 are the edge midpoints between them. Example: edges 10, 20, 50, 60 put
        /// handle 2 at (30, 20) and handle 8 at (10, 40). Numbers outside 1 to 8 get the top-left
        /// corner.
        /// </summary>
        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            double x, y;
            double cx = (_right + _left) / 2;
            double cy = (_bottom + _top) / 2;
            x = _left;
            y = _top;
            switch (handleNumber)
            {
                case 1:
                    x = _left;
                    y = _top;
                    break;
                case 2:
                    x = cx;
                    y = _top;
                    break;
                case 3:
                    x = _right;
                    y = _top;
                    break;
                case 4:
                    x = _right;
                    y = cy;
                    break;
                case 5:
                    x = _right;
                    y = _bottom;
                    break;
                case 6:
                    x = cx;
                    y = _bottom;
                    break;
                case 7:
                    x = _left;
                    y = _bottom;
                    break;
                case 8:
                    x = _left;
                    y = cy;
                    break;
            }
            handleCenter.X = x;
            handleCenter.Y = y;
        }

        /// <summary>
        /// The cursor follows the axis each handle resizes: diagonal for corners, vertical for top
        /// and bottom, horizontal for the sides.
        /// </summary>
        public override Cursor GetHandleCursor(int handleNumber)
        {
            switch (handleNumber)
            {
                case 1:
                    return Cursors.SizeNWSE;
                case 2:
                    return Cursors.SizeNS;
                case 3:
                    return Cursors.SizeNESW;
                case 4:
                    return Cursors.SizeWE;
                case 5:
                    return Cursors.SizeNWSE;
                case 6:
                    return Cursors.SizeNS;
                case 7:
                    return Cursors.SizeNESW;
                case 8:
                    return Cursors.SizeWE;
                default:
                    return Cursors.Arrow;
            }
        }

        /// <summary>
        /// Each handle moves only the edges it touches, so midpoint handles resize along one axis.
        /// An unknown number changes no edge but still rebuilds geometry and recomputes.
        /// </summary>
        public override void MoveHandleTo(int handleNumber, Point point)
        {
            switch (handleNumber)
            {
                case 1:
                    _left = point.X;
                    _top = point.Y;
                    break;
                case 2:
                    _top = point.Y;
                    break;
                case 3:
                    _right = point.X;
                    _top = point.Y;
                    break;
                case 4:
                    _right = point.X;
                    break;
                case 5:
                    _right = point.X;
                    _bottom = point.Y;
                    break;
                case 6:
                    _bottom = point.Y;
                    break;
                case 7:
                    _left = point.X;
                    _bottom = point.Y;
                    break;
                case 8:
                    _left = point.X;
                    break;
            }
            ChangeGeometry();
            UpdateData();
        }
    }

    /// <summary>
    /// Rectangle measurement drawn directly as the edge rectangle.
    /// </summary>
    public class MeasureRectangle : MeasureRectangleBase
    {
        public MeasureRectangle(TempCanvas canvas, ref xxxmeasure mo)
            : base(canvas, ref mo)
        {
            ChangeGeometry();
        }

        /// <summary>
        /// Draws _geometryRect, so it shows the edges as clamped by ChangeGeometry. The background
        /// pen goes first and the foreground pen on top.
        /// </summary>
        protected override void DrawMeasure(DrawingContext dc)
        {
            dc.DrawRectangle(null, CanvasStatic.PenGeometryBk, _geometryRect);
            dc.DrawRectangle(null, CanvasStatic.PenGeometryFg, _geometryRect);
        }

        public override void UpdateData()
        {
            QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);
            base.UpdateData();
        }
    }

    /// <summary>
    /// Ellipse inscribed in the edge rectangle; it inherits the handles, move logic and clamping.
    /// </summary>
    public class MeasureEllipse : MeasureRectangleBase
    {
        /// <summary>
        /// Centre and radii are derived from _geometryRect on every geometry change and are read
        /// only by DrawMeasure.
        /// </summary>
        private Point _center;

        private double _radiusX;

        private double _radiusY;

        public MeasureEllipse(TempCanvas canvas, ref xxxmeasure mo)
            : base(canvas, ref mo)
        {
            ChangeGeometry();
        }

        /// <summary>
        /// Calls the base first, because the centre and radii come from the rectangle it builds.
        /// Example: a rectangle from 10 to 50 across and 20 to 60 down gives centre (30, 40) and
        /// radii 20 and 20.
        /// </summary>
        protected override void ChangeGeometry()
        {
            base.ChangeGeometry();
            _center.X = (_geometryRect.Left + _geometryRect.Right) / 2;
            _center.Y = (_geometryRect.Top + _geometryRect.Bottom) / 2;
            _radiusX = (_geometryRect.Right - _geometryRect.Left) / 2;
            _radiusY = (_geometryRect.Bottom - _geometryRect.Top) / 2;
        }

        /// <summary>
        /// While selected, any point in the bounding rectangle counts as a hit, including the
        /// corners outside the curve where the corner handles sit. Otherwise only the ellipse
        /// interior or its 1-unit outline counts.
        /// </summary>
        public override bool Contains(Point point)
        {
            if (IsSelected)
            {
                return _geometryRect.Contains(point);
            }
            EllipseGeometry ellipse = new EllipseGeometry(_geometryRect);
            return ellipse.FillContains(point) || ellipse.StrokeContains(new Pen(Brushes.Black, 1), point);
        }

        protected override void DrawMeasure(DrawingContext dc)
        {
            Pen pen = CanvasStatic.PenGeometryBk;
            dc.DrawEllipse(null, pen, _center, _radiusX, _radiusY);
            pen = CanvasStatic.PenGeometryFg;
            dc.DrawEllipse(null, pen, _center, _radiusX, _radiusY);
        }

        public override void UpdateData()
        {
            QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);
            base.UpdateData();
        }
    }

    /// <summary>
    /// Open chain of up to 32 vertices. _mo.points is the live vertex count, and xydata holds two
    /// values per vertex.
    /// </summary>
    public class MeasurePolyline : MeasureItem
    {
        /// <summary>
        /// Has 32 slots to match the cap checked in AddPoint and in the handle methods; only the
        /// first _mo.points entries are live.
        /// </summary>
        private readonly Point[] _points;

        /// <summary>
        /// The figure and geometry are created once and refilled by each ChangeGeometry.
        /// </summary>
        private readonly PathFigure _pf;

        private readonly PathGeometry _pg;

        public MeasurePolyline(TempCanvas canvas, ref xxxmeasure mo)
            : base(canvas, ref mo)
        {
            _points = new Point[32];
            _pf = new PathFigure();
            _pg = new PathGeometry();

            int count = _mo.points;
            // Vertex i reads xydata[2i] and xydata[2i+1]; d2 advances by two per vertex.
            for (int i = 0, d2 = 0; i < count; i++, d2 += 2)
            {
                _canvasD2D.T2D(_mo.xydata[d2], _mo.xydata[d2 + 1], ref _points[i]);
            }
            ChangeGeometry();
        }

        /// <summary>
        /// Appends a vertex and returns the new count. At 32 it changes nothing and returns 32.
        /// Example: with 3 vertices, p goes into slot 3 and 4 is returned.
        /// </summary>
        public int AddPoint(Point p)
        {
            int count = _mo.points;
            if (count >= 32)
            {
                return count;
            }
            _mo.points++;
            _points[count] = p;
            ChangeGeometry();
            UpdateData();
            return _mo.points;
        }

        /// <summary>
        /// An index outside the live vertices is ignored without any change.
        /// </summary>
        public void ChangePoint(int index, Point p)
        {
            var count = _mo.points;
            if (index < 0 || index >= count)
            {
                return;
            }
            _points[index] = p;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Lowers the count by one, dropping the last vertex; e.g. 5 vertices become 4. It returns
        /// early when the count is exactly 2 or at least 32. The cast is needed because count is an
        /// int.
        /// </summary>
        public void EndAddPoint()
        {
            var count = _mo.points;
            if (count == 2 || count >= 32)
            {
                return;
            }
            _mo.points = (byte)(count - 1);
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Syncs each live vertex into its xydata pair while tracking min and max x and y for the
        /// bounds, then rebuilds the path from vertex 0 through the rest. The extremes start at
        /// vertex 0, so the else-if never skips a value: no point can be both below the minimum and
        /// above the maximum.
        /// </summary>
        protected override void ChangeGeometry()
        {
            int count = _mo.points;

            //计算出包含的矩形
            double minX, maxX, minY, maxY;
            minX = maxX = _points[0].X;
            minY = maxY = _points[0].Y;
            for (int i = 0, d2 = 0; i < count; i++, d2 += 2)
            {
                _canvasD2D.D2T(ref _mo.xydata[d2], ref _mo.xydata[d2 + 1], ref _points[i]);
                if (_points[i].X < minX)
                {
                    minX = _points[i].X;
                }
                else if (_points[i].X > maxX)
                {
                    maxX = _points[i].X;
                }
                if (_points[i].Y < minY)
                {
                    minY = _points[i].Y;
                }
                else if (_points[i].Y > maxY)
                {
                    maxY = _points[i].Y;
                }
            }
            _geometryRect.X = minX;
            _geometryRect.Width = maxX - minX;
            _geometryRect.Y = minY;
            _geometryRect.Height = maxY - minY;
            // Anchors _geometryStart to the first vertex rather than to the bounds corner.
            _geometryStart = _points[0];

            //清除路径
            _pf.Segments.Clear();
            // Clearing both keeps repeated rebuilds from adding the same figure to the geometry
            // twice.
            _pg.Figures.Clear();
            _pf.StartPoint = _points[0];
            for (int i = 1; i < count; i++)
            {
                _pf.Segments.Add(new LineSegment(_points[i], true));
            }
            _pg.Figures.Add(_pf);
        }

        /// <summary>
        /// Only the stroke counts as a hit, so a click inside an area the chain happens to surround
        /// does not select it.
        /// </summary>
        public override bool Contains(Point point)
        {
            //判断鼠标坐标和路径鼠标坐标之间的距离是否小于4
            return _pg.StrokeContains(new Pen(Brushes.Black, 8), point);
        }

        /// <summary>
        /// Shifts only the live vertices, then rebuilds and recomputes.
        /// </summary>
        public override void Move(double deltaX, double deltaY)
        {
            int count = _mo.points;
            for (int i = 0; i < count; i++)
            {
                _points[i].X += deltaX;
                _points[i].Y += deltaY;
            }
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// One handle per live vertex, numbered from 1.
        /// </summary>
        public override int HandleCount => _mo.points;

        /// <summary>
        /// Handle n maps to vertex n-1. Numbers outside 1 to 32 leave handleCenter unchanged.
        /// </summary>
        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            var number = handleNumber - 1;
            if (number < 0 || number >= 32)
            {
                return;
            }
            handleCenter = _points[number];
        }

        /// <summary>
        /// Only handle 1, the first vertex, shows the move-all cursor.
        /// </summary>
        public override Cursor GetHandleCursor(int handleNumber)
        {
            switch (handleNumber)
            {
                case 1:
                    return Cursors.SizeAll;
                default:
                    return Cursors.Arrow;
            }
        }

        /// <summary>
        /// Moves vertex n-1 and refreshes; numbers outside 1 to 32 are ignored.
        /// </summary>
        public override void MoveHandleTo(int handleNumber, Point point)
        {
            var number = handleNumber - 1;
            if (number < 0 || number >= 32)
            {
                return;
            }
            _points[number] = point;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Strokes the open path twice, background pen then foreground pen, with no fill.
        /// </summary>
        protected override void DrawMeasure(DrawingContext dc)
        {
            Pen pen = CanvasStatic.PenGeometryBk;
            dc.DrawGeometry(null, pen, _pg);

            pen = CanvasStatic.PenGeometryFg;
            dc.DrawGeometry(null, pen, _pg);
        }

        public override void UpdateData()
        {
            QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);
            base.UpdateData();
        }
    }

    /// <summary>
    /// Same vertex storage and editing as the polyline, but the figure is closed: the last vertex
    /// joins the first, and hit tests use the enclosed area.
    /// </summary>
    public class MeasurePolygon : MeasureItem
    {
        private readonly Point[] _points;

        private readonly PathFigure _pf;

        private readonly PathGeometry _pg;

        public MeasurePolygon(TempCanvas canvas, ref xxxmeasure mo)
            : base(canvas, ref mo)
        {
            _points = new Point[32];
            _pf = new PathFigure();
            _pg = new PathGeometry();
            // Set only once here. ChangeGeometry clears segments and figures but reuses this
            // figure object, so the closed flag survives every rebuild.
            _pf.IsClosed = true;

            int count = _mo.points;
            for (int i = 0, d2 = 0; i < count; i++, d2 += 2)
            {
                _canvasD2D.T2D(_mo.xydata[d2], _mo.xydata[d2 + 1], ref _points[i]);
            }
            ChangeGeometry();
        }

        public int AddPoint(Point p)
        {
            int count = _mo.points;
            if (count >= 32)
            {
                return count;
            }
            _mo.points++;
            _points[count] = p;
            ChangeGeometry();
            UpdateData();
            return _mo.points;
        }

        public void ChangePoint(int index, Point p)
        {
            var count = _mo.points;
            if (index < 0 || index >= count)
            {
                return;
            }
            _points[index] = p;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Same trimming as the polyline, except that a count of exactly 3 is kept, the fewest
        /// vertices that still enclose an area.
        /// </summary>
        public void EndAddPoint()
        {
            var count = _mo.points;
            if (count == 3 || count >= 32)
            {
                return;
            }
            _mo.points = (byte)(count - 1);
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Same bound tracking and path rebuild as the polyline. The closing edge comes from
        /// IsClosed, not from an extra segment.
        /// </summary>
        protected override void ChangeGeometry()
        {
            int count = _mo.points;

            //计算出包含的矩形
            double minX, maxX, minY, maxY;
            minX = maxX = _points[0].X;
            minY = maxY = _points[0].Y;
            for (int i = 0, d2 = 0; i < count; i++, d2 += 2)
            {
                _canvasD2D.D2T(ref _mo.xydata[d2], ref _mo.xydata[d2 + 1], ref _points[i]);
                if (_points[i].X < minX)
                {
                    minX = _points[i].X;
                }
                else if (_points[i].X > maxX)
                {
                    maxX = _points[i].X;
                }
                if (_points[i].Y < minY)
                {
                    minY = _points[i].Y;
                }
                else if (_points[i].Y > maxY)
                {
                    maxY = _points[i].Y;
                }
            }
            _geometryRect.X = minX;
            _geometryRect.Width = maxX - minX;
            _geometryRect.Y = minY;
            _geometryRect.Height = maxY - minY;
            _geometryStart = _points[0];

            //清除路径
            _pf.Segments.Clear();
            _pg.Figures.Clear();
            _pf.StartPoint = _points[0];
            for (int i = 1; i < count; i++)
            {
                _pf.Segments.Add(new LineSegment(_points[i], true));
            }
            _pg.Figures.Add(_pf);
        }

        /// <summary>
        /// A hit anywhere inside the closed area counts; the outline is not tested separately.
        /// </summary>
        public override bool Contains(Point point)
        {
            return _pg.FillContains(point);
        }

        public override void Move(double deltaX, double deltaY)
        {
            int count = _mo.points;
            for (int i = 0; i < count; i++)
            {
                _points[i].X += deltaX;
                _points[i].Y += deltaY;
            }
            ChangeGeometry();
            UpdateData();
        }

        public override int HandleCount => _mo.points;

        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            var number = handleNumber - 1;
            if (number < 0 || number >= 32)
            {
                return;
            }
            handleCenter = _points[number];
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            switch (handleNumber)
            {
                case 1:
                    return Cursors.SizeAll;
                default:
                    return Cursors.Arrow;
            }
        }

        public override void MoveHandleTo(int handleNumber, Point point)
        {
            var number = handleNumber - 1;
            if (number < 0 || number >= 32)
            {
                return;
            }
            _points[number] = point;
            ChangeGeometry();
            UpdateData();
        }

        protected override void DrawMeasure(DrawingContext dc)
        {
            Pen pen = CanvasStatic.PenGeometryBk;
            dc.DrawGeometry(null, pen, _pg);

            pen = CanvasStatic.PenGeometryFg;
            dc.DrawGeometry(null, pen, _pg);
        }

        public override void UpdateData()
        {
            QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);
            base.UpdateData();
        }
    }

    /// <summary>
    /// Masking quadrilateral with its own xxxshield record. It always has four vertex slots, and
    /// _pointCount counts how many have been placed.
    /// </summary>
    public class ShieldItem : ItemBase
    {
        /// <summary>
        /// Record returned by xxxshield.Create from the caller's shield. ChangeGeometry writes into
        /// its xydata, and SetData copies out of it.
        /// </summary>
        internal xxxshield _shield;

        private readonly Point[] _points;

        private readonly PathGeometry _pg;

        /// <summary>
        /// Number of vertices in use. ChangeGeometry, the path and HandleCount all go by it.
        /// </summary>
        private int _pointCount;

        /// <summary>
        /// All four vertices are read from the given shield's xydata regardless of pointCount, so
        /// later AddPoint calls overwrite slots past the count.
        /// </summary>
        public ShieldItem(TempCanvas canvas, ref xxxshield shield, int pointCount)
            : base(canvas)
        {
            _shield = xxxshield.Create(ref shield);

            _points = new Point[4];
            _pg = new PathGeometry();
            // A single closed figure is created here and refilled in place by ChangeGeometry.
            _pg.Figures.Add(new PathFigure { IsClosed = true });

            ushort[] xydata = shield.xydata;
            for (int i = 0, d2 = 0; i < 4; i++, d2 += 2)
            {
                _canvasD2D.T2D(xydata[d2], xydata[d2 + 1], ref _points[i]);
            }

            _pointCount = pointCount;
            ChangeGeometry();
        }

        /// <summary>
        /// Stores p in the next free slot and returns the new count. At 4 nothing changes and 4 is
        /// returned. Example: with a count of 2, p lands in slot 2 and 3 is returned.
        /// </summary>
        public int AddPoint(Point p)
        {
            if (_pointCount >= 4)
            {
                return _pointCount;
            }
            _pointCount++;
            _points[_pointCount - 1] = p;
            ChangeGeometry();
            UpdateData();
            return _pointCount;
        }

        /// <summary>
        /// An index outside the placed vertices is ignored.
        /// </summary>
        public void ChangePoint(int index, Point p)
        {
            if (index < 0 || index >= _pointCount)
            {
                return;
            }
            _points[index] = p;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Returns early below 4. At 4 it keeps the count at 4 and refreshes geometry and result.
        /// </summary>
        public void EndAddPoint()
        {
            if (_pointCount < 4)
            {
                return;
            }
            _pointCount = 4;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Syncs the used vertices into _shield.xydata, computes bounds the same way as the
        /// polygon, and refills the single figure. Unlike the measures, it sets no _geometryStart
        /// and calls no base step.
        /// </summary>
        protected override void ChangeGeometry()
        {
            ushort[] xydata = _shield.xydata;

            //计算出包含的矩形
            double minX, maxX, minY, maxY;
            minX = maxX = _points[0].X;
            minY = maxY = _points[0].Y;
            for (int i = 0, d2 = 0; i < _pointCount; i++, d2 += 2)
            {
                _canvasD2D.D2T(ref xydata[d2], ref xydata[d2 + 1], ref _points[i]);
                if (_points[i].X < minX)
                {
                    minX = _points[i].X;
                }
                else if (_points[i].X > maxX)
                {
                    maxX = _points[i].X;
                }
                if (_points[i].Y < minY)
                {
                    minY = _points[i].Y;
                }
                else if (_points[i].Y > maxY)
                {
                    maxY = _points[i].Y;
                }
            }
            _geometryRect.X = minX;
            _geometryRect.Width = maxX - minX;
            _geometryRect.Y = minY;
            _geometryRect.Height = maxY - minY;

            //清除路径
            PathFigure pf = _pg.Figures[0];
            pf.Segments.Clear();
            pf.StartPoint = _points[0];
            for (int i = 1; i < _pointCount; i++)
            {
                pf.Segments.Add(new LineSegment(_points[i], true));
            }
        }

        public override bool Contains(Point point)
        {
            return _pg.FillContains(point);
        }

        /// <summary>
        /// Shifts all four slots, not only the placed ones, so unplaced vertices move with the
        /// shape.
        /// </summary>
        public override void Move(double deltaX, double deltaY)
        {
            for (int i = 0; i < 4; i++)
            {
                _points[i].X += deltaX;
                _points[i].Y += deltaY;
            }
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// One handle per placed vertex, numbered from 1.
        /// </summary>
        public override int HandleCount => _pointCount;

        /// <summary>
        /// Handle n maps to vertex n-1. Numbers outside 1 to 4 leave handleCenter unchanged.
        /// </summary>
        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            var number = handleNumber - 1;
            if (number < 0 || number > 3)
            {
                return;
            }
            handleCenter = _points[number];
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            switch (handleNumber)
            {
                case 1:
                    return Cursors.SizeAll;
                default:
                    return Cursors.Arrow;
            }
        }

        /// <summary>
        /// Moves vertex n-1 and refreshes; numbers outside 1 to 4 are ignored.
        /// </summary>
        public override void MoveHandleTo(int handleNumber, Point point)
        {
            var number = handleNumber - 1;
            if (number < 0 || number > 3)
            {
                return;
            }
            _points[number] = point;
            ChangeGeometry();
            UpdateData();
        }

        /// <summary>
        /// Fills the area with the shield brush and outlines it with the shield pen in one call.
        /// </summary>
        protected override void DrawMeasure(DrawingContext dc)
        {
            Brush brush = CanvasStatic.BrushShield;
            Pen pen = CanvasStatic.PenShield;
            dc.DrawGeometry(brush, pen, _pg);
        }

        /// <summary>
        /// Copies the eight xydata values (four x and y pairs) into data starting at dataOffset, so
        /// data must hold at least dataOffset + 8 entries.
        /// </summary>
        public void SetData(ushort[] data, int dataOffset)
        {
            xxxshield shield = _shield;
            ushort[] xydata = shield.xydata;
            for (int i = 0; i < 8; i++)
            {
                data[i + dataOffset] = xydata[i];
            }
        }
    }

    /// <summary>
    /// Visual that draws a label near the cursor. It queries its own point record for the
    /// temperature under the mouse and raises change notifications through the standard interface.
    /// </summary>
    internal class MouseItem : DrawingVisual, System.ComponentModel.INotifyPropertyChanged
    {
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private TempCanvas _canvas;

        private TempCanvasD2D _canvasD2D;

        /// <summary>
        /// Point record created once. xydata[2] is set to 1 in the constructor, and afterwards only
        /// the coordinates change.
        /// </summary>
        private xxxmeasure _mo;

        /// <summary>
        /// Result record refilled by mtGetResult. Only its avg field is shown.
        /// </summary>
        private xxxresult _mr;

        /// <summary>
        /// Label rectangle, recomputed from the text size and cursor position before each draw.
        /// </summary>
        private Rect _textRect;

        private Point _position;

        private FormattedText _ft;

        /// <summary>
        /// Padding added around the text size while the rectangle is placed. Half of it is then
        /// taken off each side, so the drawn rectangle matches the text and sits 3 units from the
        /// cursor.
        /// </summary>
        private const double MouseTextDelta = 6;

        /// <summary>
        /// Adds itself to the canvas visual list, so it is drawn with the canvas from the start.
        /// </summary>
        public MouseItem(TempCanvas canvas)
        {
            _canvas = canvas;
            _canvasD2D = canvas._D2D;
            canvas._visualList.Add(this);

            _mo = xxxmeasure.Create();
            _mo.measuretype = xxxmeasuretype.point;
            _mo.xydata[2] = 1;
        }

        /// <summary>
        /// Places the label up and to the left of the cursor, moving it right or down on an axis
        /// that would go past the canvas edge. Example: 40×30 text at cursor (100, 100) gives a
        /// rectangle at (57, 67), sized 40×30.
        /// </summary>
        private void CreateFormattedText()
        {
            // The temperature is _mr.avg with one decimal; X and Y are the record coordinates, not
            // display ones. The invariant culture keeps the decimal point fixed on every system.
            _ft = new FormattedText(
                string.Format("{0:F1}\nX: {1}, Y: {2}", _mr.avg, _mo.xydata[0], _mo.xydata[1]), System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                CanvasStatic.TextTypeface, CanvasStatic.TextFontSize1, CanvasStatic.BrushTextFg);

            double x = _ft.Width + MouseTextDelta;
            double y = _ft.Height + MouseTextDelta;

            _textRect.X = _position.X - x;
            _textRect.Y = _position.Y - y;
            _textRect.Width = x;
            _textRect.Height = y;

            // Checked before the corrections below, because they clear the negative values this
            // test relies on.
            bool offsideTopLeft = _textRect.X < 0 && _textRect.Y < 0;

            if (_textRect.X < 0)
            {
                _textRect.X = _position.X;
            }
            if (_textRect.Y < 0)
            {
                _textRect.Y = _position.Y;
            }

            // When both axes overflowed, the label is pushed a further 16 units on each axis.
            // Example: cursor (10, 10) ends at (29, 29) after the padding step.
            if (offsideTopLeft)
            {
                _textRect.X += 16;
                _textRect.Y += 16;
            }

            _textRect.X += (MouseTextDelta / 2);
            _textRect.Y += (MouseTextDelta / 2);
            _textRect.Width -= MouseTextDelta;
            _textRect.Height -= MouseTextDelta;
        }

        /// <summary>
        /// Recomputes the result at the current record coordinates, then redraws the visual.
        /// RenderOpen replaces the earlier content, and Close commits the new drawing.
        /// </summary>
        public void UpdateData()
        {
            QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);

            CreateFormattedText();

            var dc = RenderOpen();
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _textRect);
            dc.DrawText(_ft, _textRect.Location);
            dc.Close();
        }

        public void ClearData()
        {
            // Opening and closing an empty render leaves the visual blank until the next
            // UpdateData.
            RenderOpen().Close();
        }

        /// <summary>
        /// Handles each mouse move: the position goes through D2T into the record coordinates
        /// before the update reads them, and the display position is kept for placing the label.
        /// </summary>
        public void UpdateData(ref Point position)
        {
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref position);

            _position = position;
            UpdateData();
        }
    }
}
