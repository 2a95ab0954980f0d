/*
 * Measures temperature along a straight segment between two canvas points. The constructor fills
 * _start and _end from the four xydata values through T2D. After that, every edit changes the
 * points, and ChangeGeometry hands each xydata pair to D2T by reference together with its point,
 * rebuilds the bounding box, then defers to the base. UpdateData must follow ChangeGeometry,
 * because mtGetResult reads _mo after D2T has handled it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
/// 线
/// </summary>
namespace WpfSDK.WardenCanvasDef
{
    public class MeasureLine : MeasureItem
    {
        /// <summary>
        /// First endpoint in canvas coordinates; handle 1 maps here, and every other handle number
        /// maps to _end.
        /// </summary>
        private Point _start;
        private Point _end;

        public MeasureLine(WardenCanvas canvas, ref SDKDef.xxxmeasure mo)
           : base(canvas, ref mo)
        {
            _canvasD2D.T2D(_mo.xydata[0], _mo.xydata[1], ref _start);
            _canvasD2D.T2D(_mo.xydata[2], _mo.xydata[3], ref _end);
            ChangeGeometry();
        }

        protected override void ChangeGeometry()
        {
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref _start);
            _canvasD2D.D2T(ref _mo.xydata[2], ref _mo.xydata[3], ref _end);

            // The box is built from whichever endpoint is smaller on each axis, so width and
            // height are never negative: start (50,20) and end (10,40) give X 10, width 40, Y 20,
            // height 20.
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

            base.ChangeGeometry();
        }

        public override bool Contains(Point point)
        {
            LineGeometry lineGeo = new LineGeometry(_start, _end);

            // An 8-wide pen makes the hit band reach 4 units on each side of the segment, so a
            // click need not land exactly on the drawn line.
            return lineGeo.StrokeContains(new Pen(Brushes.Black, 8), point);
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

        public override int HandleCount { get { return 2; } }

        public override void GetHandleCenter(int handleNumber, ref System.Windows.Point handleCenter)
        {
            if (handleNumber == 1)
            {
                handleCenter = _start;
            }
            else
            {
                handleCenter = _end;
            }
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            if (handleNumber == 1 || handleNumber == 2)
            {
                return Cursors.SizeAll;
            }

            return Cursors.Arrow;
        }

        public override void MoveHandleTo(int handleNumber, System.Windows.Point point)
        {
            if (handleNumber == 1)
            {
                _start = point;
            }
            else
            {
                _end = point;
            }

            ChangeGeometry();

            UpdateData();
        }

        protected override void DrawMeasure(DrawingContext dc)
        {
            // The background pen draws first and the foreground pen draws over it with the same
            // endpoints, so the foreground stroke stays on top.
            Pen pen = CanvasStatic.PenGeometryBk;
            dc.DrawLine(pen, _start, _end);

            pen = CanvasStatic.PenGeometryFg;
            dc.DrawLine(pen, _start, _end);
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
