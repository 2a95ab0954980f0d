/*
 * Works out the display geometry for a frame size and converts coordinates between data pixels and
 * display units. ChangeConfig picks a layout by size and fills the scale factors and the
 * rectangles for the image, the min/max labels and the palette strip. It then recreates the
 * bitmaps sized from that layout. T2D multiplies data coordinates by the scale, and D2T divides
 * display values back, clamping them to the image and to the last data pixel. The frame pointers
 * and palette are plain fields that TempCanvas assigns.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using WpfSDK.SDKDef;
namespace WpfSDK.TempCanvasDef
{
    public class TempCanvasD2D
    {
        /// <summary>
        /// Strip geometry in display units: labels start X1 past the image, the palette bar X2 past
        /// it, and the whole strip is X3 wide; Y1 is the label height and the bar's top and bottom
        /// margin, and Dy is the vertical label inset.
        /// </summary>
        private const int Const_PaletteX1 = 4;
        private const int Const_PaletteX2 = 50;
        private const int Const_PaletteX3 = 80;
        private const int Const_PaletteY1 = 30;
        private const int Const_PaletteWidth = 20;
        private const int Const_PaletteDx = 4;
        private const int Const_PaletteDy = 3;

        /// <summary>
        /// Data* values are frame pixels, Output* values are the canvas size in display units, and
        /// DataXMax/DataYMax are the last valid pixel indexes.
        /// </summary>
        public int DataWidth;
        public int DataHeight;
        public ushort DataXMax;
        public ushort DataYMax;
        public int DataFrameSize;
        public int OutputWidth;
        public int OutputHeight;
        public double ScaleX;
        public double ScaleY;
        public Rect RectImage;
        public Rect RectMax;
        public Rect RectMin;
        public Rect RectPalette;
        public WriteableBitmap wbImage;
        public Int32Rect wbSrcRect;
        public int wbBufferSize;
        public int wbStride;

        private RenderTargetBitmap _rtbCover;

        public IntPtr PtrDfh;
        public IntPtr PtrDfd;
        public IntPtr PtrBfd;
        public InfraredPalette Palette;

        public RenderTargetBitmap rtbCover
        {
            get
            {
                return _rtbCover;
            }
        }
        /// <summary>
        /// Known sizes get fixed scales, and any other size is shown 1:1.
        /// </summary>
        private void _layout(int dataWidth, int dataHeight)
        {
            if (dataWidth == 384 && dataHeight == 288)
                _layout384x288();
            else if (dataWidth == 160 && dataHeight == 120)
                _layout160x120();
            else if (dataWidth == 384 && dataHeight == 144)
                _layout384x144();
            else
                _layoutDefault(dataWidth, dataHeight);

            // Min/Max字符窗口的位置调整
            RectMin.X += Const_PaletteX1;
            // Shrinks each label rectangle by 4 on both sides and 3 at top and bottom: for
            // 384x288, RectMax goes from X 644, width 76, height 30 to X 648, width 68, height 24
            // at Y 3.
            RectMin.Width -= Const_PaletteX1 * 2;
            RectMin.Y += Const_PaletteDy;
            RectMin.Height -= Const_PaletteDy * 2;

            RectMax.X += Const_PaletteX1;
            RectMax.Width -= Const_PaletteX1 * 2;
            RectMax.Y += Const_PaletteDy;
            RectMax.Height -= Const_PaletteDy * 2;
        }

        /// <summary>
        /// 384x288 scales by 5/3 to a 640x480 image; with the 80-wide strip the output is 720x480,
        /// and the palette bar runs from Y 30 to 450.
        /// </summary>
        private void _layout384x288()
        {
            DataWidth = 384;
            DataHeight = 288;
            OutputWidth = 384 * 5 / 3 + Const_PaletteX3;
            OutputHeight = 288 * 5 / 3;
            ScaleX = 5d / 3d;
            ScaleY = 5d / 3d;
            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = 384 * 5 / 3;
            RectImage.Height = 288 * 5 / 3;
            RectMax.X = RectImage.Right + Const_PaletteX1;
            RectMax.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMax.Y = 0;
            RectMax.Height = Const_PaletteY1;
            RectMin.X = RectImage.Right + Const_PaletteX1;
            RectMin.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMin.Y = RectImage.Bottom - Const_PaletteY1;
            RectMin.Height = Const_PaletteY1;
            RectPalette.X = RectImage.Right + Const_PaletteX2;
            RectPalette.Width = Const_PaletteWidth;
            RectPalette.Y = Const_PaletteY1;
            RectPalette.Height = RectImage.Height - Const_PaletteY1 * 2;
        }

        /// <summary>
        /// 160x120 scales by 4 to the same 640x480 image and 720x480 output.
        /// </summary>
        private void _layout160x120()
        {
            DataWidth = 160;
            DataHeight = 120;
            OutputWidth = 160 * 4 + Const_PaletteX3;
            OutputHeight = 120 * 4;
            ScaleX = 4d;
            ScaleY = 4d;
            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = 160 * 4;
            RectImage.Height = 120 * 4;
            RectMax.X = RectImage.Right + Const_PaletteX1;
            RectMax.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMax.Y = 0;
            RectMax.Height = Const_PaletteY1;
            RectMin.X = RectImage.Right + Const_PaletteX1;
            RectMin.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMin.Y = RectImage.Bottom - Const_PaletteY1;
            RectMin.Height = Const_PaletteY1;
            RectPalette.X = RectImage.Right + Const_PaletteX2;
            RectPalette.Width = Const_PaletteWidth;
            RectPalette.Y = Const_PaletteY1;
            RectPalette.Height = RectImage.Height - Const_PaletteY1 * 2;
        }

        /// <summary>
        /// 320x240 scales by 2 to 640x480, for a 720x480 output.
        /// </summary>
        private void _layout320x240()
        {
            DataWidth = 320;
            DataHeight = 240;
            OutputWidth = 320 * 2 + Const_PaletteX3;
            OutputHeight = 240 * 2;
            ScaleX = 2d;
            ScaleY = 2d;
            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = 320 * 2;
            RectImage.Height = 240 * 2;
            RectMax.X = RectImage.Right + Const_PaletteX1;
            RectMax.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMax.Y = 0;
            RectMax.Height = Const_PaletteY1;
            RectMin.X = RectImage.Right + Const_PaletteX1;
            RectMin.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMin.Y = RectImage.Bottom - Const_PaletteY1;
            RectMin.Height = Const_PaletteY1;
            RectPalette.X = RectImage.Right + Const_PaletteX2;
            RectPalette.Width = Const_PaletteWidth;
            RectPalette.Y = Const_PaletteY1;
            RectPalette.Height = RectImage.Height - Const_PaletteY1 * 2;
        }

        /// <summary>
        /// 384x144 keeps the 5/3 scale: a 640x240 image, a 720x240 output and a palette bar 180
        /// high.
        /// </summary>
        private void _layout384x144()
        {
            DataWidth = 384;
            DataHeight = 144;
            OutputWidth = 384 * 5 / 3 + Const_PaletteX3;
            OutputHeight = 144 * 5 / 3;
            ScaleX = 5d / 3d;
            ScaleY = 5d / 3d;
            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = 384 * 5 / 3;
            RectImage.Height = 144 * 5 / 3;
            RectMax.X = RectImage.Right + Const_PaletteX1;
            RectMax.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMax.Y = 0;
            RectMax.Height = Const_PaletteY1;
            RectMin.X = RectImage.Right + Const_PaletteX1;
            RectMin.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMin.Y = RectImage.Bottom - Const_PaletteY1;
            RectMin.Height = Const_PaletteY1;
            RectPalette.X = RectImage.Right + Const_PaletteX2;
            RectPalette.Width = Const_PaletteWidth;
            RectPalette.Y = Const_PaletteY1;
            RectPalette.Height = RectImage.Height - Const_PaletteY1 * 2;
        }

        /// <summary>
        /// Unlisted sizes are drawn unscaled; Math.Max keeps the palette bar height from going
        /// negative for images under 60 high.
        /// </summary>
        private void _layoutDefault(int dataWidth, int dataHeight)
        {
            DataWidth = dataWidth;
            DataHeight = dataHeight;
            OutputWidth = dataWidth + Const_PaletteX3;
            OutputHeight = dataHeight;
            ScaleX = 1;
            ScaleY = 1;
            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = dataWidth;
            RectImage.Height = dataHeight;
            // Max字符窗口的位置调整
            RectMax.X = RectImage.Right + Const_PaletteX1;
            RectMax.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMax.Y = 0;
            RectMax.Height = Const_PaletteY1;

            // Min字符窗口的位置调整
            RectMin.X = RectImage.Right + Const_PaletteX1;
            RectMin.Width = Const_PaletteX3 - Const_PaletteX1;
            RectMin.Y = RectImage.Bottom - Const_PaletteY1;
            RectMin.Height = Const_PaletteY1;

            // Palette字符窗口的大小调整
            RectPalette.X = RectImage.Right + Const_PaletteX2;
            RectPalette.Width = Const_PaletteWidth;// 此处为Palette字符窗口的固定宽度
            RectPalette.Y = Const_PaletteY1;
            RectPalette.Height = Math.Max(0, RectImage.Height - Const_PaletteY1 * 2);
        }

        public TempCanvasD2D()
        {
        }

        /// <summary>
        /// Returns 0 when the size is unchanged or has been applied, and -1 when width*height is
        /// below 19,200 or above 6,000,000, with nothing modified.
        /// </summary>
        public int ChangeConfig(int dataWidth, int dataHeight)
        {
            // 检测变化
            if ((this.DataWidth == dataWidth) && (this.DataHeight == dataHeight))
                return 0;
            int dataFrameSize = dataWidth * dataHeight;
            if ((dataFrameSize < 160 * 120) || (dataFrameSize > 3000 * 2000))
                return -1;

            // 计算各种参数
            _layout(dataWidth, dataHeight);
            // 重新创建WriteableBitmap
            wbImage = new WriteableBitmap(DataWidth, DataHeight, 96, 96, System.Windows.Media.PixelFormats.Bgr32, null);
            wbSrcRect = new Int32Rect(0, 0, DataWidth, DataHeight);
            // Bgr32 uses four bytes per pixel: a 384-wide frame has stride 1536, and 384x288 needs
            // 442,368 bytes.
            wbBufferSize = DataWidth * DataHeight * 4;
            wbStride = DataWidth * 4;
            // The cover target matches the whole output, image plus palette strip.
            _rtbCover = new RenderTargetBitmap(OutputWidth, OutputHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            // Upper bounds used by the D2T clamps.
            DataXMax = (ushort)(dataWidth - 1);
            DataYMax = (ushort)(dataHeight - 1);
            return 0;
        }

        /// <summary>
        /// Multiplies by the scale; at 5/3, pixel 30 maps to 50.
        /// </summary>
        public void T2D(ushort x, ushort y, ref double x2, ref double y2)
        {
            x2 = x;
            x2 *= ScaleX;
            y2 = y;
            y2 *= ScaleY;
        }

        public void T2D(ushort x, ref double x2)
        {
            x2 = x;
            x2 *= ScaleX;
        }

        public void T2D(ushort x, ushort y, ref Point p)
        {
            p.X = x;
            p.X *= ScaleX;
            p.Y = y;
            p.Y *= ScaleY;
        }

        /// <summary>
        /// Scales the rectangle in place, position and size alike.
        /// </summary>
        public void T2D(ref Rect r)
        {
            r.X *= ScaleX;
            r.Width *= ScaleX;
            r.Y *= ScaleY;
            r.Height *= ScaleY;
        }

        /// <summary>
        /// Clamps the display value into 0..RectImage.Right and writes it back to the caller,
        /// divides by the scale, rounds with Convert.ToUInt16 (nearest, ties to even), then caps at
        /// DataXMax; at 5/3, 640 gives 384 capped to 383, and 51 gives 30.6, rounded to 31. The
        /// lower clamp keeps the conversion from overflowing on negatives.
        /// </summary>
        public void D2T(ref ushort x, ref ushort y, ref double x2, ref double y2)
        {
            if (x2 < 0)
                x2 = 0;
            else if (x2 > RectImage.Right)
                x2 = RectImage.Right;
            x = Convert.ToUInt16(x2 / ScaleX);
            if (x > DataXMax)
                x = DataXMax;

            if (y2 < 0)
                y2 = 0;
            else if (y2 > RectImage.Bottom)
                y2 = RectImage.Bottom;
            y = Convert.ToUInt16(y2 / ScaleY);
            if (y > DataYMax)
                y = DataYMax;
        }

        /// <summary>
        /// Single-axis form of the same clamp, divide and cap.
        /// </summary>
        public void D2T(ref ushort x, ref double x2)
        {
            if (x2 < 0)
                x2 = 0;
            else if (x2 > RectImage.Right)
                x2 = RectImage.Right;
            x = Convert.ToUInt16(x2 / ScaleX);
            if (x > DataXMax)
                x = DataXMax;
        }

        /// <summary>
        /// Point form; p is clamped in place, as x2 and y2 are.
        /// </summary>
        public void D2T(ref ushort x, ref ushort y, ref Point p)
        {
            if (p.X < 0)
                p.X = 0;
            else if (p.X > RectImage.Right)
                p.X = RectImage.Right;
            x = Convert.ToUInt16(p.X / ScaleX);
            if (x > DataXMax)
                x = DataXMax;

            if (p.Y < 0)
                p.Y = 0;
            else if (p.Y > RectImage.Bottom)
                p.Y = RectImage.Bottom;
            y = Convert.ToUInt16(p.Y / ScaleY);
            if (y > DataYMax)
                y = DataYMax;
        }
    }
}
