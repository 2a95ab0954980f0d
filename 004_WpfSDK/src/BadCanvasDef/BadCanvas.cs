/*
 * Shows image frames from native buffers on a fixed 640×480 canvas, with a crosshair overlay that
 * reads a 16-bit value at the selected data pixel and prints X, Y and T next to it. BeginUpdate
 * sizes the bitmap and scales from the frame header and sets _isInited. UpdateData then copies
 * each frame's BGR32 pixels and redraws the crosshair. EndUpdate blanks both layers and clears the
 * flag. The crosshair is kept in two coordinate spaces: data pixels (_crossTX/_crossTY) and canvas
 * units (_crossDX/_crossDY). Left-drag, the wheel and WASD move it, and a right-click reports its
 * data pixel through _delSelectPixel.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfSDK.BadCanvasDef
{
    /// <summary>
    /// Receives a pixel position in data coordinates, not canvas units.
    /// </summary>
    public delegate void DELSelectPixel(int x, int y);

    /// <summary>
    /// 只处理横向图像
    /// </summary>
    public class BadCanvas : Canvas
    {
        #region 外部消息
        /// <summary>
        /// Called on right-click with the crosshair's current data pixel; when it is null the click
        /// is ignored.
        /// </summary>
        public DELSelectPixel _delSelectPixel;
        #endregion
        #region 数据
        /// <summary>
        /// Holds the two drawing layers; the overrides below expose it so WPF renders them, and
        /// since _dvOverlay is added after _dvMain it draws on top.
        /// </summary>
        VisualCollection _visualList;
        DrawingVisual _dvMain;
        DrawingVisual _dvOverlay;

        /// <summary>
        /// Cached frame geometry; BeginUpdate compares the new header against
        /// _dataWidth/_dataHeight so the bitmap and scales are rebuilt only when the size changes.
        /// </summary>
        int _dataWidth = 0, _dataHeight = 0, _dataPixels = 0, _dataSlope = 0, _dataOffset = 0;
        int _dataXMax = 0, _dataYMax = 0;
        /// <summary>
        /// Pointers taken from the last frame passed to UpdateData; DrawCross reads through _ptrDfd
        /// whenever the crosshair moves, not only when a frame arrives.
        /// </summary>
        System.IntPtr _ptrDfh, _ptrDfd, _ptrBfd;
        const int ConstCanvas_Width = 640;
        const int ConstCanvas_Height = 480;
        /// <summary>
        /// Canvas units per data pixel, e.g. a 384×288 frame gives 640/384 ≈ 1.667 and 480/288 ≈
        /// 1.667.
        /// </summary>
        double _scaleX = 0, _scaleY = 0;
        Rect _rectImage;
        WriteableBitmap _wbImage;
        Int32Rect _wbSrcRect;
        int _wbBufferSize, _wbStride;
        /// <summary>
        /// Gate for every public entry point and input handler; true only between BeginUpdate and
        /// EndUpdate.
        /// </summary>
        bool _isInited = false;
        #endregion
        #region 十字架
        /// <summary>
        /// Crosshair position in data pixels (T) and in canvas units (D); every move updates both
        /// before DrawCross.
        /// </summary>
        int _crossTX, _crossTY;
        double _crossDX, _crossDY;
        float _crossTemp;
        const double ConstCross_TextDelta = 8;
        /// <summary>
        /// Each crosshair arm runs from 3 to 11 units out from the centre, leaving a gap so the
        /// pixel under it stays visible.
        /// </summary>
        const double ConstCross_Radius1 = 3, ConstCross_Radius2 = 11;
        Point _tmpPoint1, _tmpPoint2;
        Rect _crossTextRect;
        FormattedText _crossFt;
        #endregion
        public BadCanvas()
        {
            _visualList = new VisualCollection(this);
            // In the designer no layers, size or handlers are set up; only the empty visual
            // collection exists.
            if(DesignerProperties.GetIsInDesignMode(this))
            {
                return; //设计器模式下不初始化
            }

            _dvMain = new DrawingVisual();
            _visualList.Add(_dvMain);
            _dvOverlay = new DrawingVisual();
            _visualList.Add(_dvOverlay);

            // Every frame is stretched into this fixed 640×480 rectangle whatever the data size,
            // so non-4:3 data is drawn distorted.
            _rectImage.X = 0;
            _rectImage.Y = 0;
            _rectImage.Width = ConstCanvas_Width;
            _rectImage.Height = ConstCanvas_Height;
            //不清楚使用width和height是否比直接使用actualwidth和actuelheight更好
            Width = ConstCanvas_Width;
            Height = ConstCanvas_Height;
            // Needed for KeyDown to fire; BadCanvas_MouseDown takes focus on click.
            Focusable = true;

            MouseMove += new MouseEventHandler(this.BadCanvas_MouseMove);
            MouseRightButtonDown += new MouseButtonEventHandler(this.BadCanvas_MouseRightButtonDown);
            MouseWheel += new MouseWheelEventHandler(this.BadCanvas_MouseWheel);
            KeyDown += new KeyEventHandler(this.BadCanvas_KeyDown);
            MouseDown += new MouseButtonEventHandler(this.BadCanvas_MouseDown);
        }
        protected override int VisualChildrenCount
        {
            get { return _visualList.Count; }
        }
        protected override Visual GetVisualChild(int index)
        {
            return _visualList[index];
        }
        /// <summary>
        /// Bgr32 uses 4 bytes per pixel, so for 384×288 the buffer is 442368 bytes with a stride of
        /// 1536. The crosshair is recentred (192,144 here) only when the size changes. Slope and
        /// offset are refreshed on every call.
        /// </summary>
        public void BeginUpdate(ref WpfSDK.SDKDef.DataFrameHeader dataFrameHeader)
        {
            int dataWidth = dataFrameHeader.Width;
            int dataHeight = dataFrameHeader.Height;
            int dataSlope = dataFrameHeader.Slope;
            int dataOffset = dataFrameHeader.Offset;
            if(_dataWidth != dataWidth || _dataHeight != dataHeight)
            {
                _wbImage = new WriteableBitmap(dataWidth, dataHeight, 96, 96, PixelFormats.Bgr32, null);
                _wbSrcRect = new Int32Rect(0, 0, dataWidth, dataHeight);
                _wbBufferSize = dataWidth * dataHeight * 4;
                _wbStride = dataWidth * 4;
                _dataWidth = dataWidth;
                _dataHeight = dataHeight;
                _dataPixels = _dataWidth * _dataHeight;
                _scaleX = ConstCanvas_Width / (double)_dataWidth;
                _scaleY = ConstCanvas_Height / (double)_dataHeight;
                _dataXMax = _dataWidth - 1;
                _dataYMax = _dataHeight - 1;
                _crossTX = _dataWidth / 2;
                _crossTY = _dataHeight / 2;
            }
            _dataSlope = dataSlope;
            _dataOffset = dataOffset;
            _isInited = true;
        }
        /// <summary>
        /// Opening and closing each layer with nothing drawn leaves both empty, blanking the
        /// canvas.
        /// </summary>
        public void EndUpdate()
        {
            if(!_isInited)
            {
                return;
            }
            _dvMain.RenderOpen().Close();
            _dvOverlay.RenderOpen().Close();
            _isInited = false;
        }
        /// <summary>
        /// WritePixels copies width×height×4 bytes from Bmp, so that buffer must hold at least that
        /// much in BGR32 row order. Head and Temp are kept for later crosshair reads.
        /// </summary>
        public void UpdateData(ref WpfSDK.SDKDef.DataFrame dataFrame)
        {
            if(!_isInited)
            {
                return;
            }
            _ptrDfh = dataFrame.Head;
            _ptrDfd = dataFrame.Temp;
            _ptrBfd = dataFrame.Bmp;
            _wbImage.WritePixels(_wbSrcRect, _ptrBfd, _wbBufferSize, _wbStride);
            DrawingContext dc = _dvMain.RenderOpen();
            dc.DrawImage(_wbImage, _rectImage);
            dc.Close();
            // Each new frame redraws the crosshair at its current position, which also re-reads the
            // temperature from this frame's buffer.
            ChangeCross(_crossTX, _crossTY);
        }
        /// <summary>
        /// Draws four arms around (_crossDX,_crossDY) and a label. The label shows the raw signed
        /// 16-bit sample at data pixel (_crossTX,_crossTY), or raw/slope + offset when slope is
        /// nonzero.
        /// </summary>
        void DrawCross()
        {
            DrawingContext dc = _dvOverlay.RenderOpen();
            _tmpPoint1.X = _crossDX - ConstCross_Radius2;
            _tmpPoint1.Y = _crossDY ;
            _tmpPoint2.X = _crossDX - ConstCross_Radius1;
            _tmpPoint2.Y = _crossDY ;
            dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
            _tmpPoint1.X = _crossDX + ConstCross_Radius2;
            _tmpPoint1.Y = _crossDY;
            _tmpPoint2.X = _crossDX + ConstCross_Radius1;
            _tmpPoint2.Y = _crossDY;
            dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
            _tmpPoint1.X = _crossDX;
            _tmpPoint1.Y = _crossDY - ConstCross_Radius2;
            _tmpPoint2.X = _crossDX;
            _tmpPoint2.Y = _crossDY - ConstCross_Radius1;
            dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
            _tmpPoint1.X = _crossDX;
            _tmpPoint1.Y = _crossDY + ConstCross_Radius2;
            _tmpPoint2.X = _crossDX;
            _tmpPoint2.Y = _crossDY + ConstCross_Radius1;
            dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
            
            // Row-major 2-byte samples: for width 384 and pixel (10,2) the byte offset is
            // (384×2+10)×2 = 1556.
            _crossTemp = Marshal.ReadInt16(_ptrDfd + ((_dataWidth * _crossTY) + _crossTX) * 2);
            if(_dataSlope != 0)
            {
                // With raw 3000, slope 100 and offset −10 this gives 3000/100 − 10 = 20.0.
                _crossTemp = _crossTemp / (float)_dataSlope + _dataOffset;
            }
            // InvariantCulture keeps '.' as the decimal separator; D3 pads coordinates to at least
            // three digits.
            _crossFt = new FormattedText(
                string.Format("X:{0:D3}, Y:{1:D3}, T:{2:F1}", _crossTX, _crossTY, _crossTemp),
                System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                CanvasStatic.TextTypeface2, 18, CanvasStatic.BrushTextFg);
            
            // The label box is the text size plus 8 and sits above-left of the cross by default.
            double textW = _crossFt.Width + ConstCross_TextDelta;
            double textH = _crossFt.Height + ConstCross_TextDelta;
            _crossTextRect.X = _crossDX - textW;
            _crossTextRect.Y = _crossDY - textH;
            _crossTextRect.Width = textW;
            _crossTextRect.Height = textH;
            double wLeft = _rectImage.X, wTop = _rectImage.Y;
            // Tested before either adjustment, since the two ifs below change X and Y.
            bool leftTopCorner = _crossTextRect.X < wLeft && _crossTextRect.Y < wTop;
            // When the box would cross the left or top edge it flips to start at the cross on that
            // axis.
            if(_crossTextRect.X < wLeft)
            {
                _crossTextRect.X = _crossDX;
            }
            if (_crossTextRect.Y < wTop)
            {
                _crossTextRect.Y = _crossDY;
            }
            // When both flip, the box would start on the cross itself, so it is pushed 16 more to
            // clear the 11-unit arms.
            if (leftTopCorner)
            {
                _crossTextRect.X += 16;
                _crossTextRect.Y += 16;
            }
            // Insets the box by 4 on each side so its final size equals the text. Example: cross
            // (5,5), text 150×24 → box (−153,−27) → flipped to (5,5) → (21,21) → drawn at (25,25),
            // 150×24.
            _crossTextRect.X += 4;
            _crossTextRect.Y += 4;
            _crossTextRect.Width -= 8;
            _crossTextRect.Height -= 8;
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _crossTextRect);
            dc.DrawText(_crossFt, _crossTextRect.Location);
            
            dc.Close();
        }
        /// <summary>
        /// Moves the crosshair to a data pixel and redraws; the canvas position is only capped at
        /// 640 and 480 from above.
        /// </summary>
        public void ChangeCross(int x, int y)
        {
            if(!_isInited)
            {
                return;
            }
            _crossTX = x;
            _crossTY = y;
            _crossDX = x * _scaleX;
            if(_crossDX > ConstCanvas_Width)
            {
                _crossDX = ConstCanvas_Width;
            }
            _crossDY = y * _scaleY;
            if(_crossDY > ConstCanvas_Height)
            {
                _crossDY = ConstCanvas_Height;
            }
            DrawCross();
        }
        /// <summary>
        /// Converts canvas units to data pixels, clamped to 0..max. Convert.ToUInt16 rounds to
        /// nearest, ties to even. Example: dx 320 at scale 1.667 gives 192. dx and dy are not
        /// modified.
        /// </summary>
        void D2T(ref int tx, ref int ty, ref double dx, ref double dy)
        {
            double temp = dx / _scaleX;
            if (temp < 0)
            {
                temp = 0;
            }
            else if (temp > _dataXMax)
            {
                temp = _dataXMax;
            }
            tx = Convert.ToUInt16(temp);
            temp = dy/_scaleY;
            if (temp < 0)
            {
                temp = 0;
            }
            else if (temp > _dataYMax)
            {
                temp = _dataYMax;
            }
            ty = Convert.ToUInt16(temp);
        }

        #region 用户输入
        /// <summary>
        /// 随鼠标移动
        /// </summary>
        void BadCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Tracks the cursor only while the left button is held, so plain hovering leaves the
            // crosshair in place.
            if (!_isInited)
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point point = e.GetPosition(this);
            _crossDX = point.X;
            _crossDY = point.Y;
            _crossDX = point.X;
            _crossDY = point.Y;
            // The canvas position is clamped first so D2T never sees a point outside the image.
            if (_crossDX < 0)
            {
                _crossDX = 0;
            }
            else if(_crossDX > ConstCanvas_Width)
            {
                _crossDX = ConstCanvas_Width;
            }
            if(_crossDY < 0)
            {
                _crossDY = 0;
            }
            else if(_crossDY > ConstCanvas_Height)
            {
                _crossDY = ConstCanvas_Height;
            }
            D2T(ref _crossTX, ref _crossTY, ref _crossDX, ref _crossDY);
            DrawCross();
        }
        /// <summary>
        /// 右键选中象素
        /// </summary>
        void BadCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reports the pixel already under the crosshair; the click position itself is not
            // used.
            if (!_isInited || _delSelectPixel == null)
            {
                return;
            }
            _delSelectPixel(_crossTX, _crossTY);
        }
        /// <summary>
        /// 上滚下移
        /// </summary>
        void BadCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!_isInited)
            {
                return;
            }
            // A positive delta (wheel up) moves one row up; zero or negative moves one row down. X
            // is unchanged.
            if(e.Delta > 0)
            {
                if(--_crossTY < 0)
                {
                    _crossTY = 0;
                }
            }
            else
            {
                if(++_crossTY > _dataYMax)
                {
                    _crossTY = _dataYMax;
                }
            }
            // Only Y changed, so only the vertical canvas position is recomputed.
            _crossDY = _crossTY * _scaleY;
            if(_crossDY > ConstCanvas_Height)
            {
                _crossDY = ConstCanvas_Height;
            }
            DrawCross();
        }
        /// <summary>
        /// 获得焦点，以便接收键盘输入
        /// </summary>
        void BadCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //这一句很重要，否则上下左右无法响应
            Focus();
        }
        /// <summary>
        /// 键盘输入WSAD
        /// </summary>
        void BadCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            // W/S step one row and A/D one column, each clamped to the data bounds.
            if(!_isInited)
            {
                return;
            }
            switch(e.Key)
            {
                case Key.W:
                    {
                        if (--_crossTY < 0)
                        {
                            _crossTY = 0;
                        }
                        break;
                    }
                case Key.S:
                    {
                        if (++_crossTY > _dataYMax)
                        {
                            _crossTY = _dataYMax;
                        }
                        break;
                    }
                case Key.A:
                    {
                        if (--_crossTX < 0)
                        {
                            _crossTX = 0;
                        }
                        break;
                    }
                case Key.D:
                    {
                        if (++_crossTX > _dataXMax)
                        {
                            _crossTX = _dataXMax;
                        }
                        break;
                    }
                default:
                    {
                        return; //注意这个是return，不要与break搞混了
                    }
            }
            // Reached only for WASD, because other keys return above without redrawing.
            _crossDX = _crossTX * _scaleX;
            if (_crossDX > ConstCanvas_Width)
            {
                _crossDX = ConstCanvas_Width;
            }
            _crossDY = _crossTY * _scaleY;
            if (_crossDY > ConstCanvas_Height)
            {
                _crossDY = ConstCanvas_Height;
            }
            DrawCross();
        }
        #endregion
    }
}
