/*
 * Shows the measured value under the mouse as a one-decimal label with a tracking mark.
 * UpdateData(ref Point) passes the first two xydata slots of the point measurement and the
 * position to _canvasD2D.D2T, keeps the position, then redraws. The parameterless UpdateData, also
 * run for each IR frame, fetches _mr from QuarerenAlg.mtGetResult with the frame's head and data
 * pointers and draws its avg. Background, text and mark are drawn once in canvas coordinates and
 * again under visTransform.
 */
using WpfSDK;
using WpfSDK.SDKDef;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace IRToolPro.WardenCanvasDef
{
    class MouseItem : DrawingVisual
    {
        private readonly WardenCanvas _canvas;
        private readonly WardenCanvasD2D _canvasD2D;
        private xxxmeasure _mo; //mouse
        private xxxresult _mr;
        private Rect _textRect;
        private Point _position;
        private FormattedText _ft;

        private const double MouseTextDelta = 6.0;

        public MouseItem(WardenCanvas canvas)
        {
            _canvas = canvas;
            _canvasD2D = canvas._D2D;

            canvas._visualList.Add(this);

            _mo = xxxmeasure.Create();
            _mo.measuretype = xxxmeasuretype.point;
            _mo.xydata[2] = 1;
        }

        /// <summary>
        /// Places the label above and left of the cursor with 3 units of padding per side. Example:
        /// text 30 by 16 at 100,50 gives a 36 by 22 box at 64,28 and a text rect of 30 by 16 at
        /// 67,31. A coordinate that would go negative takes the cursor's value instead, and when
        /// both would, the label moves a further 16 right and down.
        /// </summary>
        private void CreateFormattedText()
        {
            this._ft = new FormattedText(
                string.Format("{0:F1}", this._mr.avg),
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                CanvasStatic.TextTypeface,
                CanvasStatic.TextFontSize1,
                CanvasStatic.BrushTextFg);

            double w = this._ft.Width + MouseTextDelta;
            double h = this._ft.Height + MouseTextDelta;

            this._textRect.X = this._position.X - w;
            this._textRect.Y = this._position.Y - h;
            this._textRect.Width = w;
            this._textRect.Height = h;

            bool blt = this._textRect.X < 0 && this._textRect.Y < 0;
            if (this._textRect.X < 0) this._textRect.X = this._position.X;
            if (this._textRect.Y < 0) this._textRect.Y = this._position.Y;
            if (blt)
            {
                this._textRect.X += 16.0;
                this._textRect.Y += 16.0;
            }

            this._textRect.X += (MouseTextDelta / 2.0);
            this._textRect.Y += (MouseTextDelta / 2.0);
            this._textRect.Width -= MouseTextDelta;
            this._textRect.Height -= MouseTextDelta;
        }

        public void UpdateData()
        {
            QuarerenAlg.mtGetResult(_canvasD2D.irPtrDfh, _canvasD2D.irPtrDfd, ref _mo, ref _mr);

            CreateFormattedText();
            DrawingContext dc2 = RenderOpen();

            dc2.DrawRectangle(CanvasStatic.BrushTextBk, null, _textRect);
            dc2.DrawText(_ft, _textRect.Location);
            CanvasStatic.DrawTrack(dc2, _position, CanvasStatic.PenLimeGreen);

            dc2.PushTransform(_canvasD2D.visTransform);
            dc2.DrawRectangle(CanvasStatic.BrushTextBk, null, _textRect);
            dc2.DrawText(_ft, _textRect.Location);
            CanvasStatic.DrawTrack(dc2, _position, CanvasStatic.PenLimeGreen);
            dc2.Pop();

            dc2.Close();
        }

        /// <summary>
        /// Opening and closing the render context with nothing drawn empties this visual.
        /// </summary>
        public void ClearData()
        {
            DrawingContext dc = RenderOpen();

            dc.Close();
        }

        public void UpdateData(ref Point position)
        {
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref position);
            _position = position;

            UpdateData();
        }
    }
}
