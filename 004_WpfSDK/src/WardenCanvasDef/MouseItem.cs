/*
 * Shows a live temperature reading beside the mouse as its own visual on the canvas.
 * UpdateData(ref Point) sends the mouse position through D2T into the first xydata pair of a
 * point-type measure, and mtGetResult fills the result. CreateFormattedText then formats avg with
 * one decimal and places a box next to the cursor before the visual is redrawn. ClearData empties
 * the visual.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace WpfSDK.WardenCanvasDef
{
    internal class MouseItem : DrawingVisual, INotifyPropertyChanged
    {
        private WardenCanvas _canvas;
        private WardenCanvasD2D _canvasD2D;

        private SDKDef.xxxmeasure _mo;
        private SDKDef.xxxresult _mr;
        
        private Rect _textRect;
        private Point _position;

        private FormattedText _ft;
        private const double MouseTextDelta = 6d;


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
     
        public MouseItem(WardenCanvas canvas)
        {
            _canvas = canvas;
            _canvasD2D = canvas._D2D;
            canvas._visualList.Add(this);

            _mo = SDKDef.xxxmeasure.Create();
            _mo.measuretype = SDKDef.xxxmeasuretype.point;
            _mo.xydata[2] = 1;
        }

        private void CreateFormattedText()
        {
            _ft = new FormattedText(String.Format("{0:F1}", _mr.avg),
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                CanvasStatic.TextTypeface,
                CanvasStatic.TextFontSize1,
                CanvasStatic.BrushTextFg);

            // The box starts as the text size plus 6, placed up and to the left of the cursor. The
            // final 3-unit inset shrinks it back to the text size and leaves a 3-unit gap from the
            // cursor. Position (100,50) with text 30 by 14 gives (64,30,36,20), then
            // (67,33,30,14).
            double textRectWidth = _ft.Width + MouseTextDelta;
            double textRectHeight = _ft.Height + MouseTextDelta;
            _textRect.X = _position.X - textRectWidth;
            _textRect.Y = _position.Y - textRectHeight;
            _textRect.Width = textRectWidth;
            _textRect.Height = textRectHeight;

            // The flag records that both edges were crossed before the flips. Position (10,5)
            // flips to (10,5), then shifts 16 more each way to (26,21) before the inset.
            bool flag = _textRect.X < 0d && _textRect.Y < 0d;//左滑，上滑
            if (_textRect.X < 0d)
            {
                _textRect.X = _position.X;
            }
            if (_textRect.Y < 0d)
            {
                _textRect.Y = _position.Y;
            }

            if (flag)
            {
                _textRect.X += 16d;
                _textRect.Y += 16d;
            }

            _textRect.X += 3d;
            _textRect.Y += 3d;
            _textRect.Width -= 6d;
            _textRect.Height -= 6d;
        }

        public void UpdateData()
        {
            SDKDef.QuarerenAlg.mtGetResult(_canvasD2D.irPtrDfh,
                _canvasD2D.irPtrDfd,
                ref _mo,
                ref _mr);

            CreateFormattedText();

            // RenderOpen replaces the visual's previous content, so each update shows only the
            // latest reading.
            DrawingContext dc = RenderOpen();
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _textRect);
            dc.DrawText(_ft, _textRect.Location);
            dc.Close();
        }

        public void ClearData()
        {
            // Opening and closing an empty context clears the reading.
            DrawingContext dc = RenderOpen();
            dc.Close();
        }

        /// <summary>
        /// 用于鼠标工具移动实时温度数据
        /// </summary>
        /// <param name="position"></param>
        public void UpdateData(ref Point position)
        {
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref position);
            _position = position;
            UpdateData();
        }
    }
}
