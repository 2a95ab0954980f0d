/*
 * Open multi-segment measure with up to 32 vertices, where _mo.points holds how many are in use.
 * Vertices live in _points in canvas coordinates, and AddPoint, ChangePoint, Move and MoveHandleTo
 * edit them. ChangeGeometry then passes each active vertex through D2T with its xydata pair,
 * rebuilds the bounding box and the path, and places the result label. After that, UpdateData asks
 * mtGetResult for the temperature.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfSDK.WardenCanvasDef
{
    /// <summary>
    /// 折线
    /// </summary>
    public class MeasurePolyline : MeasureItem
    {
        /// <summary>
        /// Fixed capacity of 32. Only the first _mo.points entries are drawn and measured, and
        /// vertex i uses xydata slots 2i and 2i+1.
        /// </summary>
        private readonly Point[] _points;
        private readonly PathFigure _pf;
        private readonly PathGeometry _pg;

        public MeasurePolyline(WardenCanvas canvas, ref SDKDef.xxxmeasure mo)
            : base(canvas, ref mo)
        {
            _points = new Point[32];
            _pf = new PathFigure();
            _pg = new PathGeometry();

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
            int count = _mo.points;
            // At 32 vertices the point is ignored and the unchanged count is returned, so a caller
            // can tell it was not added.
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
            // Drops the last vertex by lowering the count: five points become four. It does
            // nothing when exactly two remain, so a finished polyline keeps at least one segment,
            // or when the array is full.
            if (count == 2 || count >= _points.Length)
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

            // Extremes start at the first vertex, so one comparison per axis suffices, because a
            // value cannot be both below the current minimum and above the current maximum.
            double maxX = _points[0].X;
            double minX = _points[0].X;
            double maxY = _points[0].Y;
            double minY = _points[0].Y;

            for (int i = 0, j = 0; i < count; ++i, j += 2)
            {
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

            _geometryRect.X = minX;
            _geometryRect.Width = maxX - minX;
            _geometryRect.Y = minY;
            _geometryRect.Height = maxY - minY;

            // The figure and geometry are reused, so both are emptied before the segments are
            // rebuilt. The start point is vertex 0, and each later vertex adds a stroked line
            // segment.
            _pf.Segments.Clear();
            _pg.Figures.Clear();

            _pf.StartPoint = _points[0];
            for (int k = 1; k < count; k++)
            {
                _pf.Segments.Add(new LineSegment(_points[k], true));
            }

            _pg.Figures.Add(_pf);

            _infoCenterX = _points[0].X;
            // The label sits 3 units above the first vertex, and moves 3 units below it if that
            // would cross the top edge. With the vertex at Y 10 and text 16 high, 10 - 3 - 16 =
            // -9, so the label goes to Y 13.
            _infoRect.Y = _points[0].Y - 3d - CanvasStatic.FtTest.Height;
            if (_infoRect.Y < 0d)
            {
                _infoRect.Y = _points[0].Y + 3d;
            }
            _infoRect.Height = CanvasStatic.FtTest.Height;
        }

        public override bool Contains(Point point)
        {
            // Only the stroke is hit-tested: an 8-wide pen gives a 4-unit band around each
            // segment, and the area enclosed between segments does not count.
            return _pg.StrokeContains(new Pen(Brushes.Black, 8), point);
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

        //控制点数量就是显示点数量
        public override int HandleCount { get { return _mo.points; } }

        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            int index = handleNumber - 1;
            // Handle n is vertex n-1; numbers outside 1 to 32 leave handleCenter as the caller
            // passed it.
            if (index < 0 || index >= _points.Length)
            {
                return;
            }

            handleCenter = _points[index];
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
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
