/*
 * Masking area of up to four vertices, drawn as a filled closed shape. Its coordinates live in
 * _shield.xydata as four x,y pairs. The constructor reads all four into _points through T2D, while
 * _pointCount says how many take part in the outline, box and hit test. Edits change _points,
 * ChangeGeometry passes them back through D2T with _shield's array, and SetData copies those eight
 * values out for the caller.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfSDK.WardenCanvasDef
{
    public class ShieldItem : ItemBase
    {
        internal SDKDef.xxxshield _shield;

        private readonly Point[] _points;
        private readonly PathGeometry _pg;

        /// <summary>
        /// Active vertex count, 0 to 4; HandleCount, the outline and the bounding box use only this
        /// many points.
        /// </summary>
        private int _pointCount;

        public ShieldItem(WardenCanvas canvas, ref SDKDef.xxxshield shield, int pointCount)
            : base(canvas)
        {
            _shield = SDKDef.xxxshield.Create(ref shield);

            _points = new Point[4];
            _pg = new PathGeometry();
            _pg.Figures.Add(new PathFigure() { IsClosed = true });

            ushort[] xydata = shield.xydata;
            for (int i = 0, j = 0; i < 4; i++, j += 2)
            {
                _canvasD2D.T2D(xydata[j], xydata[j + 1], ref _points[i]);
            }

            _pointCount = pointCount;

            ChangeGeometry();
        }

        public int AddPoint(System.Windows.Point p)
        {
            // With four vertices already placed, the point is ignored and 4 is returned.
            if (_pointCount >= 4)
            {
                return _pointCount;
            }

            // Incrementing first means the new point lands at index _pointCount - 1: adding to two
            // vertices stores it at index 2 and returns 3.
            ++_pointCount;

            _points[_pointCount - 1] = p;

            ChangeGeometry();

            UpdateData();

            return _pointCount;
        }

        public void ChangePoint(int index, System.Windows.Point p)
        {
            if (index < 0 || index >= _pointCount)
            {
                return;
            }

            _points[index] = p;

            ChangeGeometry();

            UpdateData();
        }

        public void EndAddPoint()
        {
            // Does nothing until all four vertices exist; once they do, it keeps the count at 4
            // and recomputes the geometry and the result.
            if (_pointCount < 4)
            {
                return;
            }

            _pointCount = 4;

            ChangeGeometry();
            UpdateData();
        }

        protected override void ChangeGeometry()
        {
            // xydata refers to _shield's own array, so anything D2T stores through these ref slots
            // ends up in _shield and not in a copy.
            ushort[] xydata = _shield.xydata;

            double maxX = _points[0].X;
            double minX = _points[0].X;
            double maxY = _points[0].Y;
            double minY = _points[0].Y;

            for (int i = 0, j = 0; i < _pointCount; ++i, j += 2)
            {
                _canvasD2D.D2T(ref xydata[j], ref xydata[j + 1], ref _points[i]);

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

            // The single closed figure created in the constructor is reused: its segments are
            // cleared and rebuilt from the active vertices.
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

        public override void Move(double deltaX, double deltaY)
        {
            // All four slots shift, not just the active ones.
            for (int i = 0; i < 4; i++)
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
                return _pointCount;
            }
        }

        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            int i = handleNumber - 1;
            // Handle numbers 1 to 4 map to slots 0 to 3; any other number leaves handleCenter
            // unchanged.
            if (i < 0 || i > 3)
            {
                return;
            }

            handleCenter = _points[i];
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
            int i = handleNumber - 1;
            if (i < 0 || i > 3)
            {
                return;
            }

            _points[i] = point;

            ChangeGeometry();

            UpdateData();
        }

        protected override void DrawMeasure(DrawingContext dc)
        {
            System.Windows.Media.Brush brush = CanvasStatic.BrushShield;
            Pen pen = CanvasStatic.PenShield;

            // Filled with the shield brush and outlined with the shield pen, unlike the measures,
            // which draw only strokes.
            dc.DrawGeometry(brush, pen, _pg);
        }

        public void SetData(ushort[] data, int dataOffset)
        {
            ushort[] xydata = _shield.xydata;
            // Copies the eight values, four x,y pairs, into data starting at dataOffset, so data
            // needs at least dataOffset + 8 elements; an offset of 8 fills indices 8 to 15.
            for (int i = 0; i < 8; i++)
            {
                data[i + dataOffset] = xydata[i];
            }
        }
    }
}
