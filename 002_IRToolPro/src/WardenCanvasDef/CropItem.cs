/*
 * Draws a dashed blue crop rectangle on the owning canvas and moves its corners. The corners live
 * in _cropX0.._cropY1, and InitCrop derives _rect and the handle points _p0 (top-left) and _p1
 * (bottom-right) from them, then redraws. GetHandle picks the handle near a point. ChangeHandle
 * moves that corner only when the rectangle stays within x 720..1360 and y 0..480 with positive
 * width and height.
 */
using System.Windows;
using System.Windows.Media;
using WpfSDK;

namespace IRToolPro.WardenCanvasDef
{
    class CropItem : DrawingVisual
    {
        private readonly WardenCanvas _canvas;
        private readonly WardenCanvasD2D _canvasD2D;

        private Rect _rect;
        private double _cropX0, _cropY0, _cropX1, _cropY1;
        private Point _p0, _p1;
        private Rect _tmpRect;

        private const double ConstHitTest_Radius = 4.0;
        private const double ConstHitTest_Radius2 = 2.0;

        public CropItem(WardenCanvas canvas)
        {
            _canvas = canvas;
            _canvasD2D = canvas._D2D;

            // Adding itself to the canvas's visual list is what makes it render. The default crop
            // from 720,0 to 1360,480 gives a 640 by 480 rectangle.
            canvas._visualList.Add(this);

            _cropX0 = 720;
            _cropY0 = 0;
            _cropX1 = 1360;
            _cropY1 = 480;

            InitCrop();
        }

        /// <summary>
        /// Takes the corners as given, without the bounds checks that ChangeP0 and ChangeP1 apply.
        /// </summary>
        public void ChangeCrop(int x0, int y0, int x1, int y1)
        {
            _cropX0 = x0;
            _cropY0 = y0;
            _cropX1 = x1;
            _cropY1 = y1;

            InitCrop();
        }

        private void InitCrop()
        {
            _rect.X = _cropX0;
            _rect.Y = _cropY0;
            _rect.Width = _cropX1 - _cropX0;
            _rect.Height = _cropY1 - _cropY0;

            _p0.X = _cropX0;
            _p0.Y = _cropY0;
            _p1.X = _cropX1;
            _p1.Y = _cropY1;

            UpdateData();
        }

        public void UpdateData()
        {
            DrawingContext dc = RenderOpen();

            dc.DrawRectangle(null, CanvasStatic.PenBlueDash, _rect);

            dc.Close();
        }

        private void ChangeP0(Point p)
        {
            double x0 = p.X;
            double y0 = p.Y;

            double x1 = _cropX1;
            double y1 = _cropY1;
            // Example: with the far corner at 1360,480, the point 800,20 is accepted, while 700,20
            // is ignored because its x is below 720.
            if (!(x0 >= 720 && x0 < x1 && y0 >= 0 && y0 < y1))
            {
                return;
            }

            _cropX0 = x0;
            _cropY0 = y0;
            InitCrop();
        }

        private void ChangeP1(Point p)
        {
            double x1 = p.X;
            double y1 = p.Y;

            double x0 = _cropX0;
            double y0 = _cropY0;
            if (!(x1 > x0 && x1 <= 1360 && y1 > y0 && y1 <= 480))
            {
                return;
            }

            _cropX1 = x1;
            _cropY1 = y1;
            InitCrop();

            UpdateData();
        }

        public void ChangeHandle(int handle, Point p)
        {
            if (0 == handle)
            {
                ChangeP0(p);
            }
            else if (1 == handle)
            {
                ChangeP1(p);
            }
        }

        /// <summary>
        /// Returns 0 or 1 when the point lies within 4 units of that handle on both axes, an 8 by 8
        /// box, and -1 otherwise. The top-left handle is tested first, so it wins when the two
        /// boxes overlap.
        /// </summary>
        public int GetHandle(Point p)
        {
            double x = p.X - _p0.X;
            double y = p.Y - _p0.Y;
            if (x < 0) x = -x;
            if (y < 0) y = -y;
            if (x < ConstHitTest_Radius && y < ConstHitTest_Radius)
            {
                return 0;
            }

            x = p.X - _p1.X;
            y = p.Y - _p1.Y;
            if (x < 0) x = -x;
            if (y < 0) y = -y;
            if (x < ConstHitTest_Radius && y < ConstHitTest_Radius)
            {
                return 1;
            }

            return -1;
        }
    }
}
