/*
 * Ellipse measure that reuses the box editing of MeasureRectangleBase and derives a center and
 * radii from the finished box for drawing. Hit testing depends on selection, so a selected ellipse
 * can be grabbed anywhere in its box.
 */
using System.Windows;
using System.Windows.Media;

namespace WpfSDK.WardenCanvasDef
{
    public class MeasureEllipse : MeasureRectangleBase
    {
        private Point _center;
        private double _radiusX;
        private double _radiusY;

        public MeasureEllipse(WardenCanvas canvas, ref SDKDef.xxxmeasure mo)
            : base(canvas, ref mo)
        {
            ChangeGeometry();
        }

        protected override void ChangeGeometry()
        {
            base.ChangeGeometry();

            // Runs after base.ChangeGeometry, so it uses the clamped box: X 10, width 40, Y 20,
            // height 20 give center (30,30), radius X 20 and radius Y 10.
            _center.X = (_geometryRect.Left + _geometryRect.Right) / 2;
            _center.Y = (_geometryRect.Top + _geometryRect.Bottom) / 2;
            _radiusX = (_geometryRect.Right - _geometryRect.Left) / 2;
            _radiusY = (_geometryRect.Bottom - _geometryRect.Top) / 2;
        }

        public override bool Contains(Point point)
        {
            // When selected, the whole bounding box counts, including the box corners that lie
            // outside the curve. Otherwise a point must be inside the ellipse or within half a
            // unit of its outline.
            if (IsSelected)
            {
                return _geometryRect.Contains(point);
            }
            else
            {
                var ellipseGeo = new EllipseGeometry(_geometryRect);

                return ellipseGeo.FillContains(point) ||
                    ellipseGeo.StrokeContains(new Pen(Brushes.Black, 1), point);
            }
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
            SDKDef.QuarerenAlg.mtGetResult(_canvasD2D.irPtrDfh,
                _canvasD2D.irPtrDfd,
                ref _mo,
                ref _mr);


            base.UpdateData();
        }
    }
}
