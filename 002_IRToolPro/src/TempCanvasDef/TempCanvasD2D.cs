/*
 * Maps a data grid of a given width and height onto an output canvas, and keeps the native memory
 * that goes with it. ChangeSize picks a layout, which is either one of three fixed sizes scaled
 * into a 720x480 canvas or a 1:1 default with an 80-pixel strip on the right. It then allocates
 * the WriteableBitmap and RenderTargetBitmap at the matching sizes and stamps a header and tail
 * into a zeroed record at savePtc. The constructor must run first, because it allocates the native
 * block and sets savePtc inside it. T2D and D2T convert between data indices and canvas
 * coordinates using the ScaleX, ScaleY and RectImage that the layout set.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using WpfSDK.SDKDef;
using WpfSDK;

namespace IRToolPro.TempCanvasDef
{
    public class TempCanvasD2D : IDisposable
    {
        /// <summary>
        /// Pixel-count bounds enforced by ChangeSize: from 19,200 to 6,000,000 samples.
        /// </summary>
        public const int Const_PixelsMin = 80 * 80 * 3;
        public const int Const_PixelsMax = 3000 * 2000;

        /// <summary>
        /// Byte offset of savePtc inside the 48,000,000-byte block allocated by the constructor,
        /// leaving 24,000,000 bytes on each side of it.
        /// </summary>
        public const int Const_CoverImageSizeMax = 24000000;

        private const int Const_PaletteX1 = 4;
        private const int Const_PaletteX2 = 50;
        private const int Const_PaletteX3 = 80;
        private const int Const_PaletteY1 = 30;
        private const int Const_PaletteWidth = 20;
        private const int Const_PaletteDx = 4;
        private const int Const_PaletteDy = 3;

        public int DataWidth;   // 数据宽度
        public int DataHeight;  // 数据高度
        public int DataPixels;  // 像素数
        public ushort DataXMax; // 最大横坐标
        public ushort DataYMax; // 最大纵坐标
        public int DataFrameSize;
        public int OutputWidth;  // 目标宽度
        public int OutputHeight; // 目标高度

        public Double ScaleX;    // X轴缩放比
        public Double ScaleY;    // Y轴缩放比

        /// <summary>
        /// Rectangles are in output-canvas pixels; the layout methods set them and D2T reads
        /// RectImage to clamp coordinates.
        /// </summary>
        public Rect RectImage;
        public Rect RectMax;
        public Rect RectMin;
        public Rect RectPalette;

        public WriteableBitmap wbImage;
        public Int32Rect wbSrcRect;
        /// <summary>
        /// Bgr32 uses 4 bytes per pixel, so the stride is DataWidth*4 and the buffer size is
        /// DataWidth*DataHeight*4.
        /// </summary>
        public int wbBufferSize;
        public int wbStride;

        private RenderTargetBitmap _rtbCover;

        public RenderTargetBitmap rtbCover
        {
            get { return _rtbCover; }
        }

        public IntPtr PtrDfh;
        public IntPtr PtrDfd;
        public IntPtr PtrBfd;

        /// <summary>
        /// Chooses a layout, then shrinks the Min and Max boxes by 4 px on each side horizontally
        /// and 3 px vertically; for example, RectMax at 644,0,76x30 becomes 648,3,68x24.
        /// </summary>
        private void _layout(int dataWidth, int dataHeight)
        {
            if ((dataWidth == 384) && (dataHeight == 288))
            {
                this._layout384x288();
            }
            else if ((dataWidth == 320) && (dataHeight == 240))
            {
                this._layout320x240();
            }
            else if ((dataWidth == 160) && (dataHeight == 120))
            {
                this._layout160x120();
            }
            else
            {
                this._layoutDefault(dataWidth, dataHeight);
            }

            // for UI
            RectMin.X += 4;
            RectMin.Width -= 8;
            RectMin.Y += 3;
            RectMin.Height -= 6;
            RectMax.X += 4;
            RectMax.Width -= 8;
            RectMax.Y += 3;
            RectMax.Height -= 6;
        }
        /// <summary>
        /// Scaling 384x288 by 5/3 fills the 640x480 image area exactly (384*5/3 = 640, 288*5/3 =
        /// 480); the 80 px strip on the right holds the labels and the palette.
        /// </summary>
        private void _layout384x288()
        {
            DataWidth = 384;
            DataHeight = 288;

            OutputWidth = 720;
            OutputHeight = 480;

            ScaleX = 5.0 / 3.0;
            ScaleY = 5.0 / 3.0;

            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = 640;
            RectImage.Height = 480;

            RectMax.X = 644;
            RectMax.Width = 76;
            RectMax.Y = 0;
            RectMax.Height = 30;

            RectMin.X = 644;
            RectMin.Width = 76;
            RectMin.Y = 450;
            RectMin.Height = 30;

            RectPalette.X = 690;
            RectPalette.Width = 20;
            RectPalette.Y = 30;
            RectPalette.Height = 420;
        }
        /// <summary>
        /// A scale of 2 maps 320x240 onto the same 640x480 area.
        /// </summary>
        private void _layout320x240()
        {
            DataWidth = 320;
            DataHeight = 240;

            OutputWidth = 720;
            OutputHeight = 480;

            ScaleX = 2;
            ScaleY = 2;

            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = 640;
            RectImage.Height = 480;

            RectMax.X = 644;
            RectMax.Width = 76;
            RectMax.Y = 0;
            RectMax.Height = 30;

            RectMin.X = 644;
            RectMin.Width = 76;
            RectMin.Y = 450;
            RectMin.Height = 30;

            RectPalette.X = 690;
            RectPalette.Width = 20;
            RectPalette.Y = 30;
            RectPalette.Height = 420;
        }

        /// <summary>
        /// A scale of 4 maps 160x120 onto 640x480.
        /// </summary>
        private void _layout160x120()
        {
            DataWidth = 160;
            DataHeight = 120;

            OutputWidth = 720;
            OutputHeight = 480;

            ScaleX = 4;
            ScaleY = 4;

            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = 640;
            RectImage.Height = 480;

            RectMax.X = 644;
            RectMax.Width = 76;
            RectMax.Y = 0;
            RectMax.Height = 30;

            RectMin.X = 644;
            RectMin.Width = 76;
            RectMin.Y = 450;
            RectMin.Height = 30;

            RectPalette.X = 690;
            RectPalette.Width = 20;
            RectPalette.Y = 30;
            RectPalette.Height = 420;
        }

        /// <summary>
        /// Unscaled layout where the canvas is the data width plus an 80 px strip. For 256x192 the
        /// output is 336x192, Max sits at x 260, Min at y 162, and the palette at x 306 with height
        /// 132; heights under 60 give a zero-height palette.
        /// </summary>
        private void _layoutDefault(int dataWidth, int dataHeight)
        {
            DataWidth = dataWidth;
            DataHeight = dataHeight;

            OutputWidth = dataWidth + Const_PaletteX3;
            OutputHeight = dataHeight;

            ScaleX = 1;
            ScaleY = 1;

            // Image
            RectImage.X = 0;
            RectImage.Y = 0;
            RectImage.Width = dataWidth;
            RectImage.Height = dataHeight;

            // Max
            RectMax.X = dataWidth + Const_PaletteDx;
            RectMax.Width = 76;
            RectMax.Y = 0;
            RectMax.Height = 30;

            // Min
            RectMin.X = dataWidth + Const_PaletteDx;
            RectMin.Width = 76;
            RectMin.Y = dataHeight - Const_PaletteY1;
            RectMin.Height = 30;

            // Palette
            RectPalette.X = dataWidth + Const_PaletteX2;
            RectPalette.Width = Const_PaletteWidth;
            RectPalette.Y = Const_PaletteY1;
            RectPalette.Height = Math.Max(0, dataHeight - 60);
        }

        /// <summary>
        /// The canvas that owns this state has no close of its own, so the block is freed when
        /// the collector finalizes it.
        /// </summary>
        ~TempCanvasD2D()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The pointer is zeroed after freeing, so a second call, including the finalizer's
            // call after an explicit Dispose, does nothing.
            if (this.saveBuffer == IntPtr.Zero)
            {
                return;
            }
            Win32Helper.free(this.saveBuffer);
            this.saveBuffer = IntPtr.Zero;
        }

        public WpfSDK.InfraredPalette Palette;
        /// <summary>
        /// Allocates one zeroed native block and throws if that fails; savePtc points 24,000,000
        /// bytes into it, where ChangeSize builds its record.
        /// </summary>
        public TempCanvasD2D()
        {
            uint calloc_size = 48000000;
            saveBuffer = Win32Helper.calloc(1, calloc_size);
            if (saveBuffer == IntPtr.Zero)
            {
                throw new Exception("calloc");
            }
            savePtc = saveBuffer + Const_CoverImageSizeMax;
            this.Palette = SDKContext.Palettes[5];
        }

        /// <summary>
        /// Returns 0 on success or when nothing changes, and -1 when the pixel count is out of
        /// range, leaving the previous layout and bitmaps in place. A size equal to the current
        /// one, including 0x0 before any layout, returns 0 without rebuilding anything.
        /// </summary>
        public int ChangeSize(int dataWidth, int dataHeight)
        {
            if ((DataWidth == dataWidth) && (DataHeight == dataHeight))
            {
                return 0;
            }

            int N = dataWidth * dataHeight; // 像素数
            if ((N < Const_PixelsMin) || (N > Const_PixelsMax))
            {
                return -1;
            }

            // The layout must run before the bitmaps are made, because their sizes come from the
            // DataWidth, DataHeight, OutputWidth and OutputHeight values it sets.
            _layout(dataWidth, dataHeight);

            wbImage = new WriteableBitmap(DataWidth, DataHeight, 96, 96, PixelFormats.Bgr32, null);
            wbSrcRect = new Int32Rect(0, 0, DataWidth, DataHeight);
            wbBufferSize = DataWidth * DataHeight * 4;
            wbStride = DataWidth * 4;

            _rtbCover = new RenderTargetBitmap(OutputWidth, OutputHeight, 96, 96, PixelFormats.Pbgra32);

            DataXMax = (ushort)(dataWidth - 1); // 最大横坐标
            DataYMax = (ushort)(dataHeight - 1); // 最大纵坐标
            DataPixels = dataWidth * dataHeight; // 像素数

            // The record is 16,648 bytes, plus 2 bytes per pixel, plus a 36-byte tail area. For
            // 384x288 this is 237,868 bytes. At the 6,000,000-pixel maximum it is 12,016,684
            // bytes, which fits in the 24,000,000 available after savePtc.
            savePtcSize = 16648 + DataPixels * 2 + 32 + 4;
            // Clears the span of the new record, so any data left inside it from an earlier size
            // is reset to zero.
            Win32Helper.memset(savePtc, 0, this.savePtcSize);

            IntPtr pHeader = savePtc;
            // The first int32 stores savePtcSize minus 12, for example 237,856 for 384x288.
            Marshal.WriteInt32(pHeader, this.savePtcSize - 12);
            Marshal.WriteInt32(pHeader + 4, 1884120436); // "teMp"
            // The tail sits right after the 2-byte-per-pixel area (offset 237,832 for 384x288). It
            // holds the width and height as int16 values, then a fixed int32; the rest of the 36
            // bytes stays zero.
            IntPtr pTail = this.savePtc + (16648 + DataPixels * 2);
            Marshal.WriteInt16(pTail, (short)DataWidth);
            Marshal.WriteInt16(pTail + 2, (short)DataHeight);
            Marshal.WriteInt32(pTail + 4, 20160901);

            return 0;
        }

        public int savePtcSize;
        public IntPtr savePtc;
        /// <summary>
        /// Converts a data index to a canvas coordinate by multiplying by the layout scale; for
        /// example, x=100 at 384x288 gives 166.67.
        /// </summary>
        public void T2D(ushort x, ushort y, ref Double x2, ref Double y2)
        {
            x2 = x;
            x2 = x2 * ScaleX;
            y2 = y;
            y2 = y2 * ScaleY;
        }
        public void T2D(ushort x, ref Double x2)
        {
            x2 = x;
            x2 = x2 * ScaleX;
        }
        public void T2D(ushort x, ushort y, ref Point p)
        {
            p.X = x;
            p.X *= ScaleX;
            p.Y = y;
            p.Y *= ScaleY;
        }
        /// <summary>
        /// Scales a rectangle given in data units, in place, into canvas units.
        /// </summary>
        public void T2D(ref Rect r)
        {
            r.X *= ScaleX;
            r.Width *= ScaleX;
            r.Y *= ScaleY;
            r.Height *= ScaleY;
        }

        public IntPtr saveBuffer;
        /// <summary>
        /// Converts a canvas coordinate to a data index. It clamps the coordinate to
        /// 0..RectImage.Right and writes that back through the ref, then divides by the scale and
        /// caps the result at DataXMax. At 384x288, x2=700 becomes 640, and 640/(5/3)=384 is capped
        /// to 383. Convert.ToUInt16 rounds to the nearest value, with ties going to even.
        /// </summary>
        public void D2T(ref ushort x, ref ushort y, ref Double x2, ref Double y2)
        {
            // range check
            if (x2 < 0)
            {
                x2 = 0;
            }
            else if (x2 > RectImage.Right)
            {
                x2 = RectImage.Right;
            }
            x = Convert.ToUInt16(Math.Min(x2 / ScaleX, DataXMax));

            // range check
            if (y2 < 0)
            {
                y2 = 0;
            }
            else if (y2 > RectImage.Bottom)
            {
                y2 = RectImage.Bottom;
            }
            y = Convert.ToUInt16(Math.Min(y2 / ScaleY, DataYMax));

        }
        /// <summary>
        /// Single-axis form: clamps x2 to the image span, then divides by ScaleX and rounds with
        /// Convert.ToUInt16.
        /// </summary>
        public void D2T(ref ushort x, ref Double x2)
        {
            // range check
            if (x2 < 0)
            {
                x2 = 0;
            }
            else if (x2 > RectImage.Right)
            {
                x2 = RectImage.Right;
            }
            x = Convert.ToUInt16(x2 / ScaleX);
        }
        /// <summary>
        /// Same mapping as the four-argument D2T, applied to a Point whose coordinates are clamped
        /// in place.
        /// </summary>
        public void D2T(ref ushort x, ref ushort y, ref Point p)
        {
            // range check
            if (p.X < 0)
            {
                p.X = 0;
            }
            else if (p.X > RectImage.Right)
            {
                p.X = RectImage.Right;
            }
            x = Convert.ToUInt16(Math.Min(p.X / ScaleX, DataXMax));

            // range check
            if (p.Y < 0)
            {
                p.Y = 0;
            }
            else if (p.Y > RectImage.Bottom)
            {
                p.Y = RectImage.Bottom;
            }
            y = Convert.ToUInt16(Math.Min(p.Y / ScaleY, DataYMax));
        }
    }
}
