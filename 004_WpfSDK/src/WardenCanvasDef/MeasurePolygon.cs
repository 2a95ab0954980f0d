/*
 * Closed polygon measure of up to 32 vertices, with the active count kept in _mo.points. Editing
 * methods change _points in canvas coordinates. ChangeGeometry then sends each active vertex
 * through D2T with its xydata pair and rebuilds the box, path and label, and UpdateData fetches
 * the result. Unlike the polyline, it closes the figure, keeps at least three vertices when
 * EndAddPoint trims, and hit-tests the filled area.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfSDK.WardenCanvasDef
{
    /// <summary>
    /// 多边形
    /// </summary>
    public class MeasurePolygon : MeasureItem
    {
        private readonly Point[] _points;
        private readonly PathFigure _pf;
        private readonly PathGeometry _pg;

        public MeasurePolygon(WardenCanvas canvas, ref SDKDef.xxxmeasure mo)
            : base(canvas, ref mo)
        {
            _points = new Point[32];
            _pf = new PathFigure();
            _pg = new PathGeometry();
            // A closed figure joins the last vertex back to the first, so three vertices already
            // outline an area.
            _pf.IsClosed = true;

            int count = _mo.points;
            ushort[] xydata = _mo.xydata;

            for (int i = 0, j = 0; i < count; i++, j += 2)
            {
                _canvasD2D.T2D(xydata[j], xydata[j + 1], ref _points[i]);
            }

            ChangeGeometry();
        }

        /// <summary>
        /// 入口参数p为实际绘图控件坐标，非红外仪器像素坐标
        /// </summary>
        /// <param name="p"></param>
        /// <returns>返回了当前多边形中已加入的点数</returns>
        public int AddPoint(System.Windows.Point p)
        {
            // Returns the new count, or the old count of 32 when full; a returned value equal to
            // the previous count means the point was dropped.
            int count = _mo.points;
            if (count >= _points.Length)
            {
                return count;
            }

            ++_mo.points;

            _points[count] = p;

            ChangeGeometry();

            UpdateData();

            return _mo.points;
        }

        public void ChangePoint(int index, System.Windows.Point p)
        {
            int count = _mo.points;
            // Only existing vertices can be changed; an index at or past the count returns without
            // recomputing anything.
            if (index < 0 || index >= count)
            {
                return;
            }

            _points[index] = p;
                    
            ChangeGeometry();

            UpdateData();
        }

        public void EndAddPoint()
        {
            int count = _mo.points;
            // Removes the last vertex unless exactly three remain or the array is full. Six
            // vertices become five, while three stay three so the shape remains an area.
            if (count == 3 || count >= _points.Length)
            {
                return;
            }

            _mo.points = (byte)(count - 1);

            ChangeGeometry();

            UpdateData();
        }

        protected override void ChangeGeometry()
        {
            int count = _mo.points;

            double maxX = _points[0].X;
            double minX = _points[0].X;
            double maxY = _points[0].Y;
            double minY = _points[0].Y;

            for (int i = 0, j = 0; i < count; ++i, j += 2)
            {
                // Vertex i goes to D2T with slots 2i and 2i+1 by reference, so the stored data
                // follows every edit before UpdateData reads _mo.
                _canvasD2D.D2T(ref _mo.xydata[j], ref _mo.xydata[j + 1], ref _points[i]);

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

            // Bounding box from the extremes: vertices (10,40), (60,20) and (30,70) give X 10,
            // width 50, Y 20, height 50.
            _geometryRect.X = minX;
            _geometryRect.Width = maxX - minX;
            _geometryRect.Y = minY;
            _geometryRect.Height = maxY - minY;

            _pf.Segments.Clear();
            _pg.Figures.Clear();

            _pf.StartPoint = _points[0];
            for (int k = 1; k < count; k++)
            {
                _pf.Segments.Add(new LineSegment(_points[k], true));
            }

            _pg.Figures.Add(_pf);

            // The label anchors on the first vertex, not on the box, and flips below it when
            // placing it above would give a negative Y.
            _infoCenterX = _points[0].X;
            _infoRect.Y = _points[0].Y - 3d - CanvasStatic.FtTest.Height;
            if (_infoRect.Y < 0d)
            {
                _infoRect.Y = _points[0].Y + 3d;
            }
            _infoRect.Height = CanvasStatic.FtTest.Height;
        }

        public override bool Contains(Point point)
        {
            // Only points inside the filled area count; there is no stroke tolerance, so a click
            // just outside an edge misses.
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

        public override int HandleCount 
        { 
            get 
            {
                return _mo.points;
            } 
        }

        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            int index = handleNumber - 1;
            // Handle n maps to vertex n-1; anything outside the 32 slots returns without touching
            // handleCenter.
            if (index<0 || index >= _points.Length)
            {
                return;
            }

            handleCenter = _points[index];
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            // Only the first vertex gets the move cursor; all others show the arrow.
            if (handleNumber == 1)
            {
                return Cursors.SizeAll;
            }

            return Cursors.Arrow;
        }

        public override void MoveHandleTo(int handleNumber, System.Windows.Point point)
        {
            int index = handleNumber - 1;
            if (index < 0 || index >= _points.Length)
            {
                return;
            }

            _points[index] = point;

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
            SDKDef.QuarerenAlg.mtGetResult(_canvasD2D.irPtrDfh,
                _canvasD2D.irPtrDfd,
                ref _mo,
                ref _mr);
            
            base.UpdateData();
        }
    }
}
