/*
 * Shared editing for shapes defined by an axis-aligned box, kept as four edge values in canvas
 * coordinates. The constructor reads the top-left and bottom-right xydata pairs through T2D. Each
 * move or handle drag changes the edges. ChangeGeometry then clamps them, passes them back through
 * D2T with the xydata slots, and copies them into _geometryRect before the base runs. Drawing and
 * the result call live in subclasses such as MeasureRectangle.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
/// 矩形/椭圆
/// </summary>
namespace WpfSDK.WardenCanvasDef
{
    public abstract class MeasureRectangleBase : MeasureItem
    {
        /// <summary>
        /// Edges are kept as separate values so a handle drag can change one or two sides without
        /// touching the others.
        /// </summary>
        protected double _left;
        protected double _top;
        protected double _right;
        protected double _bottom;

        public MeasureRectangleBase(WardenCanvas canvas, ref SDKDef.xxxmeasure mo)
            : base(canvas, ref mo)
        {
            _canvasD2D.T2D(_mo.xydata[0], _mo.xydata[1], ref _left, ref _top);
            _canvasD2D.T2D(_mo.xydata[2], _mo.xydata[3], ref _right, ref _bottom);
            ChangeGeometry();
        }

        protected override void ChangeGeometry()
        {
            // Crossed edges are clamped, not swapped. With the left edge at 100, dragging the
            // right edge from 120 to 80 sets the left edge to 80 as well, leaving a zero-width
            // box, so width and height never go negative.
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
            base.ChangeGeometry();
        }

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
        /// Swaps crossed edges so that left is no greater than right and top no greater than
        /// bottom; ToolSelect calls it when a resize drag ends.
        /// </summary>
        public override void Normalize()
        {
            if (_left > _right)
            {
                double tmp = _left;
                _left = _right;
                _right = tmp;
            }
            if (_top > _bottom)
            {
                double tmp = _top;
                _top = _bottom;
                _bottom = tmp;
            }
        }

        public override int HandleCount { get { return 8; } }

        public override void GetHandleCenter(int handleNumber, ref System.Windows.Point handleCenter)
        {
            double hx, hy;

            double mx = (_right + _left) / 2;
            double my = (_bottom + _top) / 2;

            // Unknown handle numbers fall through the switch and report the top-left corner.
            hx = _left;
            hy = _top;

            // Handles run clockwise from the top-left corner. Odd numbers are corners, 2 and 6 are
            // the top and bottom midpoints, and 4 and 8 are the right and left midpoints. A box
            // spanning 10 to 50 across and 20 to 40 down puts handle 4 at (50,30).
            switch (handleNumber)
            {
                case 1:
                    hx = _left; hy = _top;
                    break;
                case 2:
                    hx = mx; hy = _top;
                    break;
                case 3:
                    hx = _right; hy = _top;
                    break;

                case 4:
                    hx = _right; hy = my;
                    break;

                case 5:
                    hx = _right; hy = _bottom;
                    break;
                case 6:
                    hx = mx; hy = _bottom;
                    break;
                case 7:
                    hx = _left; hy = _bottom;
                    break;
                case 8:
                    hx = _left; hy = my;
                    break;
            }
            handleCenter.X = hx;
            handleCenter.Y = hy;
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            // The diagonal cursors pair opposite corners, 1 with 5 and 3 with 7. The midpoint
            // handles get the straight resize cursor for the one axis they change.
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
            }

            return Cursors.Arrow;
        }

        public override void MoveHandleTo(int handleNumber, System.Windows.Point point)
        {
            // Corner handles set the two edges that meet there and midpoint handles set only one,
            // so dragging handle 2 cannot shift the box sideways. An unknown number changes no
            // edge but still reruns ChangeGeometry and UpdateData.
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

    public class MeasureRectangle : MeasureRectangleBase
    {
        public MeasureRectangle(WardenCanvas canvas, ref SDKDef.xxxmeasure mo)
            : base(canvas, ref mo)
        {
            ChangeGeometry();
        }

        protected override void DrawMeasure(DrawingContext dc)
        {
            // A null brush draws only the outline; the background pen goes first so the foreground
            // stroke lies on top.
            dc.DrawRectangle(null, CanvasStatic.PenGeometryBk, _geometryRect);
            dc.DrawRectangle(null, CanvasStatic.PenGeometryFg, _geometryRect);
        }

        public override void UpdateData()
        {
            // _mo, already brought in step with the edges by ChangeGeometry, goes by reference to
            // mtGetResult together with _mr, and base.UpdateData runs afterwards.
            SDKDef.QuarerenAlg.mtGetResult(_canvasD2D.irPtrDfh,
                _canvasD2D.irPtrDfd,
                ref _mo,
                ref _mr);
            
            base.UpdateData();
        }
    }
}
