/*
 * Lays an infrared frame and a visible-light frame side by side on one 1360×480 canvas, converts
 * between infrared data coordinates and canvas pixels, and draws measurement overlays on both
 * halves. WardenCanvasD2D holds the layout constants, the per-resolution bitmaps and scale factors
 * set by Change, an unmanaged save block, and a TransformGroup that maps the infrared half onto a
 * chosen region of the visible half. MeasureTemplate reads those scale factors to turn a
 * template's points, polylines, polygons and shield quadrilaterals into cached PathGeometry. Its
 * Update passes each frame to the unmanaged measurement routines, and its Draw renders the
 * results. The expected order is Change for the infrared resolution, then ChangeTemplate, then
 * Update and Draw for each frame. Geometry is rebuilt only in ChangeTemplate, so it has to be
 * called again after the resolution changes.
 */
using System;
using System.Globalization;

// Common Definitions
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

// C++ interfaces
using System.Runtime.InteropServices;
using WpfSDK;
using WpfSDK.SDKDef;

namespace IRToolPro.WardenCanvasDef
{
    /// <summary>
    /// 画布D2D工具体
    /// </summary>
    public class WardenCanvasD2D : IDisposable
    {
        // 输入参数图像(IR/VIS)有效数据最大宽度/高度
        public const int ConstImageWidth = 640;
        public const int ConstImageHeight = 480;

        // 合成图像(IR/VIS)的横轴间距
        public const int ConstDeltaX = 80;

        // 输出画布分辨率, IR+VIS
        public const int ConstOutputWidth = 640 + 640 + 80;
        /// <summary>
        /// 1360 = 640 infrared + 80 gap + 640 visible; the gap holds the max/min labels and the
        /// palette bar that the constructor lays out.
        /// </summary>
        public const int ConstOutputHeight = 480;

        // 画布覆盖(IR/VIS)最大尺寸
        public const int Const_CoverImageSizeMax = 1360 * 480 * 4;

        // 显示分辨率区域
        public const int ConstVis_X0 = 640 + 80 + 0;
        /// <summary>
        /// The visible half spans x 720..1360 and y 0..480; ChangeTransform only accepts target
        /// rectangles inside it.
        /// </summary>
        public const int ConstVis_Y0 = 0;
        public const int ConstVis_X1 = 640 + 640 + 80;
        public const int ConstVis_Y1 = 480;

        // 红外部分数据.
        public Rect irRectImage;
        /// <summary>
        /// Set by ChangeIR; both stay 0 until the first Change with irOrVis 0.
        /// </summary>
        public int irDataWidth;
        public int irDataHeight;
        public WriteableBitmap irImage;
        public Int32Rect irImageSrcRect;
        public int irImageBufferSize;
        public int irImageStride;
        public Rect irRectPalette;
        public Rect irRectMax;
        public Rect irRectMin;
        public InfraredPalette irPalette;
        public IntPtr irPtrDfh;
        public IntPtr irPtrDfd;
        public IntPtr irPtrBfd;
        /// <summary>
        /// Canvas pixels per data pixel, 640/width and 480/height, e.g. 4.0 for 160×120 data. Both
        /// are 0 before the first infrared Change; T2D then yields 0, and D2T divides by zero, so
        /// Convert.ToUInt16 throws OverflowException.
        /// </summary>
        public double irScaleX, irScaleY;
        /// <summary>
        /// Largest valid data index on each axis, which D2T uses as its clamp.
        /// </summary>
        public ushort irDataXMax, irDataYMax;
        public int irDataPixels;

        // 可见光部分数据.
        public Rect visRect;
        public int visDataWidth;
        public int visDataHeight;
        public WriteableBitmap visImage;
        public Int32Rect visImageSrcRect;
        public int visImageBufferSize;
        public int visImageStride;
        public IntPtr visPtrBfd;

        // 采集用BUFFER.
        public IntPtr saveBuffer;

        // 采集文件的BlockSize.
        public int savePtcSize;
        /// <summary>
        /// Points 24,000,000 bytes into saveBuffer, at its upper half; ChangeIR lays out a block of
        /// savePtcSize bytes there.
        /// </summary>
        public IntPtr savePtc;

        // 实例化
        public WardenCanvasD2D()
        {
            // 48,000,000 zero-filled bytes; the lower half starts at saveBuffer and savePtc gets
            // the upper half.
            uint size = 48000000;
            saveBuffer = Win32Helper.calloc(1, size);
            if (saveBuffer == IntPtr.Zero)
            {
                // Construction fails here rather than leaving a zero pointer for ChangeIR to write
                // through.
                throw new Exception("calloc");
            }
            savePtc = saveBuffer + (int)size / 2;

            irRectImage.X = 0;
            irRectImage.Y = 0;
            irRectImage.Width = ConstImageWidth;
            irRectImage.Height = ConstImageHeight;

            // Max-temperature label box: x 645..715, inside the 80 px gap between the infrared
            // image (ending at 640) and the visible image (starting at 720), 25 px tall at the
            // top.
            irRectMax.X = 645;
            irRectMax.Width = 70;
            irRectMax.Y = 0;
            irRectMax.Height = 25;
    
            irRectMin.X = irRectMax.X;
            irRectMin.Width = irRectMax.Width;
            // Same box moved to the bottom edge: Y = 480 - 25 = 455.
            irRectMin.Y = ConstImageHeight - irRectMax.Height;
            irRectMin.Height = irRectMax.Height;

            irRectPalette.Width = 24;
            // Centres the 24 px bar in the gap: 640 + (40 - 12) = 668, so it spans 668..692 around
            // x 680; its height is 480 - 2*30 = 420.
            irRectPalette.X = ConstImageWidth +(ConstDeltaX / 2 - irRectPalette.Width / 2);
            irRectPalette.Y = 30;
            irRectPalette.Height = ConstImageHeight - 2 * irRectPalette.Y;

            visRect.X = ConstVis_X0;
            visRect.Y = ConstVis_Y0;
            visRect.Width = ConstImageWidth;
            visRect.Height = ConstImageHeight;

            irPalette = SDKContext.Palettes[5];

            // An empty group acts as identity until ChangeTransform fills it, so until then the
            // visible-layer pass in Draw lands back on the infrared half.
            _visTransform = new TransformGroup();
        }

        /// <summary>
        /// The canvas that owns this state has no close of its own, so the block is freed when
        /// the collector finalizes it.
        /// </summary>
        ~WardenCanvasD2D()
        {
            Dispose();
        }

        //释放
        public void Dispose()
        {
            // The zero check turns a second call, such as the finalizer after an explicit Dispose,
            // into a no-op instead of a second free.
            if (saveBuffer == IntPtr.Zero)
            {
                return;
            }

            Win32Helper.free(saveBuffer);
            saveBuffer = IntPtr.Zero;
        }

        //更改IR分辨率.
        private void ChangeIR(int dataWidth, int dataHeight)
        {
            // The same size returns early, so the bitmap and the save block header are rebuilt
            // only when the resolution actually changes.
            if (irDataWidth == dataWidth
                && irDataHeight == dataHeight)
            {
                return;
            }

            irDataWidth = dataWidth;
            irDataHeight = dataHeight;
            // Bgr32 stores 4 bytes per pixel, which is why the buffer size and stride below
            // multiply by 4.
            irImage = new WriteableBitmap(dataWidth, dataHeight, 96, 96, PixelFormats.Bgr32, null);
            irImageSrcRect = new Int32Rect(0, 0, dataWidth, dataHeight);
            irImageBufferSize = dataWidth * dataHeight * 4;
            irImageStride = dataWidth * 4;

            // Assigning first and dividing after keeps the division in double, e.g. 640/160 = 4.0
            // and 480/120 = 4.0.
            irScaleX = ConstImageWidth;
            irScaleX /= dataWidth;
            irScaleY = ConstImageHeight;
            irScaleY /= dataHeight;

            irDataXMax = (ushort)(dataWidth - 1);
            irDataYMax = (ushort)(dataHeight - 1);
            irDataPixels = dataWidth * dataHeight;

            // Block layout: a 16648-byte leading area, 2 bytes per data pixel, then a 36-byte
            // trailer (32 + 4). For 160×120 this is 16648 + 38400 + 36 = 55,084 bytes.
            savePtcSize = 16648 + irDataPixels * 2 + 32 + 4;

            // Zeroing first leaves every field not written below at 0.
            Win32Helper.memset(savePtc, 0, savePtcSize);

            // 写入块头.
            IntPtr p = savePtc;
            // The first int is the block size minus 12 (55,072 for 160×120); the second is a fixed
            // tag value.
            Marshal.WriteInt32(p, savePtcSize - 12);
            Marshal.WriteInt32(p + 4, 0x704d6574);

            // 写入DfhHead.
            p = savePtc + (16648 + irDataPixels * 2);
            // The trailer starts right after the pixel area (offset 55,048 for 160×120) and holds
            // width and height as 16-bit values, then a fixed 32-bit value.
            Marshal.WriteInt16(p, (short)irDataWidth);
            Marshal.WriteInt16(p + 2, (short)irDataHeight);
            Marshal.WriteInt32(p + 4, 20160901);
        }

        //更改VIS分辨率.
        private void ChangeVIS(int dataWidth, int dataHeight)
        {
            // No scale factors or save block depend on the visible size, so only the bitmap and
            // its copy parameters are rebuilt.
            if (visDataWidth == dataWidth
                && visDataHeight == dataHeight)
            {
                return;
            }

            visDataWidth = dataWidth;
            visDataHeight = dataHeight;

            visImage = new WriteableBitmap(dataWidth, dataHeight, 96, 96, PixelFormats.Bgr32, null);
            visImageSrcRect = new Int32Rect(0, 0, dataWidth, dataHeight);
            visImageBufferSize = dataWidth * dataHeight*4;
            visImageStride = dataWidth*4;
        }

        //更改分辨率.
        public void Change(int dataWidth, int dataHeight, int irOrVis)
        {
            // Any nonzero irOrVis selects the visible path.
            if (irOrVis == 0)
            {
                ChangeIR(dataWidth, dataHeight);
            }
            else
            {
                ChangeVIS(dataWidth, dataHeight);
            }
        }

        /// <summary>
        /// 温度点转换为画布坐标点.
        /// </summary>
        /// <param name="x">输入温度X</param>
        /// <param name="y">输入温度Y</param>
        /// <param name="x2">输出画布X</param>
        /// <param name="y2">输出画布Y</param>
        public void T2D(ushort x, ushort y, ref double x2, ref double y2)
        {
            // No clamping and no origin offset: data (40,30) at scale 4 gives canvas (160,120).
            x2 = x;
            x2 = x2 * irScaleX;
            y2 = y;
            y2 = y2 * irScaleY;
        }

        /// <summary>
        /// Single-axis form of the same scaling.
        /// </summary>
        public void T2D(ushort x, ref double x2)
        {
            x2 = x;
            x2 = x2 * irScaleX;
        }

        /// <summary>
        /// 温度点转换为画布点.
        /// </summary>
        /// <param name="x">输入温度X</param>
        /// <param name="y">输入温度Y</param>
        /// <param name="p">输出画布点.</param>
        public void T2D(ushort x, ushort y, ref Point p)
        {
            p.X = x;
            p.X *= irScaleX;
            p.Y = y;
            p.Y *= irScaleY;
        }

        /// <summary>
        /// Scales position and size in place, e.g. {10,5,20,10} at scale 4 becomes {40,20,80,40}.
        /// </summary>
        public void T2D(ref Rect r)
        {
            r.X *= irScaleX;
            r.Width *= irScaleX;
            r.Y *= irScaleY;
            r.Height *= irScaleY;
        }

        /// <summary>
        /// 画布坐标点转换为温度点.
        /// </summary>
        /// <param name="x2">输入画布x</param>
        /// <param name="y2">输入画布y</param>
        /// <param name="x">输出温度x</param>
        /// <param name="y">输出温度y</param>
        public void D2T(ref ushort x, ref ushort y, ref double x2, ref double y2)
        {
            // Clamps the canvas value to 0..640 (irRectImage.Right) and, through ref, writes the
            // clamped value back to the caller.
            if (x2 < 0)
            {
                x2 = 0;
            }
            else if (x2 > irRectImage.Right)
            {
                x2 = irRectImage.Right;
            }

            // Convert.ToUInt16 rounds to nearest with ties to even: at scale 4, x2 = 6 gives 1.5 →
            // 2, and x2 = 10 gives 2.5 → 2.
            x = Convert.ToUInt16(x2 / irScaleX);
            // x2 = 640 maps to 160, one past the last column, so the result is clamped to
            // irDataXMax (159 for width 160).
            if (x > irDataXMax)
            {
                x = irDataXMax;
            }

            if (y2 < 0)
            {
                y2 = 0;
            }
            else if (y2 > irRectImage.Bottom)
            {
                y2 = irRectImage.Bottom;
            }

            // y gets the same rounding and clamping, against 480 and irDataYMax.
            y = Convert.ToUInt16(y2 / irScaleY);
            if (y > irDataYMax)
            {
                y = irDataYMax;
            }
        }

        /// <summary>
        /// X-only counterpart with the same clamp, rounding and write-back of x2.
        /// </summary>
        public void D2T(ref ushort x, ref double x2)
        {
            if (x2 < 0)
            {
                x2 = 0;
            }
            else if (x2 > irRectImage.Right)
            {
                x2 = irRectImage.Right;
            }

            x = Convert.ToUInt16(x2 / irScaleX);
            if (x > irDataXMax)
            {
                x = irDataXMax;
            }
        }

        /// <summary>
        /// 画布坐标点转换为温度点.
        /// </summary>
        /// <param name="p">输入画布点.</param>
        /// <param name="x">输出温度x.</param>
        /// <param name="y">输出温度y.</param>
        public void D2T(ref ushort x, ref ushort y, ref Point p)
        {
            // The point is clamped in place, and since p is ref, the caller's point ends up
            // clamped too.
            if (p.X < 0)
            {
                p.X = 0;
            }
            else if (p.X > irRectImage.Right)
            {
                p.X = irRectImage.Right;
            }

            x = Convert.ToUInt16(p.X / irScaleX);
            if (x > irDataXMax)
            {
                x = irDataXMax;
            }

            if (p.Y < 0)
            {
                p.Y = 0;
            }
            else if (p.Y > irRectImage.Bottom)
            {
                p.Y = irRectImage.Bottom;
            }

            y = Convert.ToUInt16(p.Y / irScaleY);
            if (y > irDataYMax)
            {
                y = irDataYMax;
            }
        }

        // region visTransform
        private readonly TransformGroup _visTransform;

        /// <summary>
        /// Every caller gets this same group instance, so edits made by ChangeTransform apply to
        /// every later Draw that pushes it.
        /// </summary>
        public TransformGroup visTransform
        {
            get { return _visTransform; }
        }

        public bool ChangeTransform(int x0, int y0, int x1, int y1)
        {
            // Rejects empty or inverted rectangles and any rectangle outside the visible half (x
            // 720..1360, y 0..480); on false the previous transform stays in place.
            if (x0 < ConstVis_X0 || x1 <= x0 || x1 > ConstOutputWidth ||
                y0 < 0 || y1 <= y0 || y1 > ConstOutputHeight)
            {
                return false;
            }

            // Clearing first makes repeated calls replace the mapping instead of stacking onto it.
            _visTransform.Children.Clear();
            double dx = x1 - x0;
            double dy = y1 - y0;
            // Scales the 640×480 infrared canvas to the target size about the origin;
            // (720,0,1360,480) gives a scale of 1,1.
            var st = new ScaleTransform(dx / ConstImageWidth, dy / ConstImageHeight, 0, 0);
            var tt = new TranslateTransform(x0, y0);
            // The group applies its children in order, scale then translate, so (px,py) maps to
            // (x0 + px*dx/640, y0 + py*dy/480). Adding the translate first would scale the offset
            // as well.
            _visTransform.Children.Add(st);
            _visTransform.Children.Add(tt);
            return true;
        }
    }

    /// <summary>
    /// 标定模板工具体.
    /// </summary>
    public class MeasureTemplate : IDisposable
    {
        //文本高度
        protected const double ConstGeo_TextHeight = 16;

        //几何-交叉半径
        protected const double ConstGeo_CrossRadius = 5;
        //几何-交叉半径2
        protected const double ConstGeo_CrossRadius2 = ConstGeo_CrossRadius + 8;

        //测温点跟踪文本偏移
        protected const double ConstTrack_TextDx = 4;
        protected const double ConstTrack_TextDy = 4;
        protected const double ConstTrack_TextWidth = 40;
        protected const double ConstTrack_TextHeight = 16;

        /// <summary>
        /// Scratch values shared by every instance, and each use assigns them before reading. Point
        /// and Rect are structs, so handing them to LineSegment, PathFigure or DrawText copies the
        /// value and the field can be reused.
        /// </summary>
        static Point __tmpPoint1;
        static Point __tmpPoint2;
        static Rect __tmpRect;

        readonly WardenCanvasD2D _canvasD2D;

        IntPtr _ptrMTC;         // 温度算法指针.
        WpfSDK.SDKDef.MeasureTemplate _structMT;           // 算法模板.
        MeasureTemplateResult _structMTR;    // 算法结果.
        /// <summary>
        /// Lengths of the contiguous flag prefixes found in ChangeTemplate; Draw and Update iterate
        /// only that many entries.
        /// </summary>
        int _shieldCount;
        int _lmoCount;

        /// <summary>
        /// Slots 0..15 hold LMO geometry and 16..23 hold shield geometry; entries are created on
        /// first use and reused across ChangeTemplate calls. _textPosArray holds one label anchor
        /// per LMO slot, in canvas pixels.
        /// </summary>
        readonly PathGeometry[] _pgArray;
        readonly Point[] _textPosArray;

        /// <summary>
        /// Set only by ChangeTemplate; Update does nothing before it.
        /// </summary>
        bool _mt_isInited;
        public bool _isAlarmed;

        // 显示对象
        FormattedText _ftMin, _ftMax;

        // 实例化
        public MeasureTemplate(WardenCanvasD2D canvasD2D)
        {
            // Throws when the unmanaged context cannot be created, so a constructed instance
            // starts with a nonzero pointer.
            _ptrMTC = QuarerenAlg.mtCreate(160, 120);
            if (_ptrMTC == IntPtr.Zero)
            {
                throw new Exception("mtCreate fail");
            }

            _structMT = WpfSDK.SDKDef.MeasureTemplate.Create();
            _structMTR = MeasureTemplateResult.Create();

            _canvasD2D = canvasD2D;
            _pgArray = new PathGeometry[24];
            _textPosArray = new Point[16];
        }

        //释放.
        public void Dispose()
        {
            // Returns when the pointer is zero; otherwise the field itself is handed to mtFree by
            // ref.
            if (_ptrMTC == IntPtr.Zero)
            {
                return;
            }

            QuarerenAlg.mtFree(ref _ptrMTC);
        }

        /// <summary>
        /// 初始化模板.
        /// </summary>
        /// <param name="dataWidth"></param>
        /// <param name="dataHeight"></param>
        public void InitTemplate(int dataWidth, int dataHeight)
        {
            // Both flag masks are cleared before reloading, so the unmanaged side holds an empty
            // template of the given size.
            _structMT.Head.Width = (ushort)dataWidth;
            _structMT.Head.Height = (ushort)dataHeight;
            _structMT.Head.ShieldFlags = 0;
            _structMT.Head.LMOFlags = 0;
            QuarerenAlg.mtReload2(_ptrMTC, ref _structMT);

            // With both counts at 0, Draw renders no shield or LMO overlays. _mt_isInited is left
            // as it is, so Update still waits for ChangeTemplate.
            _lmoCount = _shieldCount = 0;
        }

        /// <summary>
        /// 改变LMO测温区域
        /// </summary>
        /// <param name="mo"></param>
        /// <param name="pg"></param>
        /// <returns></returns>
        private void ChangeLMO_Canvas(
            ref xxxmeasure mo,
            PathGeometry pg,
            ref Point textPos)
        {
            // Only point, polyline and polygon are handled; for any other type, pg and textPos
            // keep their previous contents.
            xxxmeasuretype type = mo.measuretype;

            if (type == xxxmeasuretype.point)
            {
                double x, y;
                x = mo.xydata[0];
                y = mo.xydata[1];

                // The irRectImage origin is (0,0), so this reduces to scaling: data (40,30) at
                // scale 4 gives (160,120).
                x = _canvasD2D.irRectImage.X + x * _canvasD2D.irScaleX;
                y = _canvasD2D.irRectImage.Y + y * _canvasD2D.irScaleY;

                // Point labels anchor on the point itself, and DrawLMO offsets the text box from
                // there by 4 px.
                textPos.X = x;
                textPos.Y = y;

                // 取像素点值.
                pg.Clear();

                // left
                __tmpPoint1.X = x - ConstGeo_CrossRadius;
                // Each arm runs from radius 5 to radius 13, leaving an empty 10 px square at the
                // centre; for x = 160 the left arm spans 155..147.
                __tmpPoint1.Y = y;
                __tmpPoint2.X = x - ConstGeo_CrossRadius2;
                __tmpPoint2.Y = y;
                var fig = new PathFigure();
                fig.StartPoint = __tmpPoint1;
                fig.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(fig);

                // top
                __tmpPoint1.X = x;
                __tmpPoint1.Y = y - ConstGeo_CrossRadius;
                __tmpPoint2.X = x;
                __tmpPoint2.Y = y - ConstGeo_CrossRadius2;
                fig = new PathFigure();
                fig.StartPoint = __tmpPoint1;
                fig.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(fig);

                // right
                __tmpPoint1.X = x + ConstGeo_CrossRadius;
                __tmpPoint1.Y = y;
                __tmpPoint2.X = x + ConstGeo_CrossRadius2;
                __tmpPoint2.Y = y;
                fig = new PathFigure();
                fig.StartPoint = __tmpPoint1;
                fig.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(fig);

                // bottom
                __tmpPoint1.X = x;
                __tmpPoint1.Y = y + ConstGeo_CrossRadius;
                __tmpPoint2.X = x;
                __tmpPoint2.Y = y + ConstGeo_CrossRadius2;
                fig = new PathFigure();
                fig.StartPoint = __tmpPoint1;
                fig.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(fig);
            }
            else if (type == xxxmeasuretype.polyline
                || type == xxxmeasuretype.polygon)
            {
                ushort[] xyArray = mo.xydata;
                // mo.points vertices are read as x,y pairs from xydata, with vertex i at indices
                // 2i and 2i+1.
                int p = mo.points;
                double x, y;
                x = xyArray[0];
                y = xyArray[1];

                __tmpPoint1.X = _canvasD2D.irRectImage.X + x * _canvasD2D.irScaleX;
                __tmpPoint1.Y = _canvasD2D.irRectImage.Y + y * _canvasD2D.irScaleY;

                textPos.X = __tmpPoint1.X;
                // The label goes 16 px above the first vertex, or 16 px below it when above would
                // leave the canvas: y = 8 gives -8, so 24 is used.
                textPos.Y = __tmpPoint1.Y - ConstGeo_TextHeight;
                if (textPos.Y < 0)
                {
                    textPos.Y = __tmpPoint1.Y + ConstGeo_TextHeight;
                }
                pg.Clear();

                PathFigure fig = new PathFigure();
                if (type == xxxmeasuretype.polygon)
                {
                    // Polygons close back to the first vertex; polylines stay open.
                    fig.IsClosed = true;
                }
                fig.StartPoint = __tmpPoint1;
                // The loop starts at 1 because vertex 0 is the start point; with points = 1 the
                // figure has no segments.
                for (int i = 1; i < p; i++)
                {
                    x = xyArray[i * 2];
                    y = xyArray[i * 2 + 1];
                    __tmpPoint1.X = _canvasD2D.irRectImage.X + x * _canvasD2D.irScaleX;
                    __tmpPoint1.Y = _canvasD2D.irRectImage.Y + y * _canvasD2D.irScaleY;
                    fig.Segments.Add(new LineSegment(__tmpPoint1, true));
                }
                pg.Figures.Add(fig);
            }
        }

        /// <summary>
        /// 改变SHIELD屏蔽区域.
        /// </summary>
        /// <param name="shield"></param>
        /// <param name="pg"></param>
        private void ChangeSHD_Canvas(
            ref xxxshield shield,
            PathGeometry pg)
        {
            // Shields are always quadrilaterals: exactly four vertices (eight ushorts) are read,
            // and the figure is closed.
            ushort[] xyArray = shield.xydata;
            double x, y;
            x = xyArray[0];
            y = xyArray[1];

            __tmpPoint1.X = _canvasD2D.irRectImage.X + x * _canvasD2D.irScaleX;
            __tmpPoint1.Y = _canvasD2D.irRectImage.Y + y * _canvasD2D.irScaleY;
            pg.Clear();

            var fig = new PathFigure();
            fig.IsClosed = true;
            fig.StartPoint = __tmpPoint1;
            for (int i = 1; i < 4; i++)
            {
                x = xyArray[i * 2];
                y = xyArray[i * 2 + 1];
                __tmpPoint1.X = _canvasD2D.irRectImage.X + x * _canvasD2D.irScaleX;
                __tmpPoint1.Y = _canvasD2D.irRectImage.Y + y * _canvasD2D.irScaleY;
                fig.Segments.Add(new LineSegment(__tmpPoint1, true));
            }

            pg.Figures.Add(fig);
        }

        /// <summary>
        /// 测量模板发生变化.
        /// </summary>
        /// <param name="mt"></param>
        public void ChangeTemplate(ref WpfSDK.SDKDef.MeasureTemplate mt)
        {
            // Set before reloading, so Update does its work from the next frame on.
            _mt_isInited = true;

            int w, h;
            w = _canvasD2D.irDataWidth;
            h = _canvasD2D.irDataHeight;

            // Width and height are overwritten with the current infrared resolution, and since mt
            // is ref, the caller's template changes too.
            mt.Head.Width = (ushort)w;
            mt.Head.Height = (ushort)h;

            // The unmanaged side is reloaded from the adjusted template, and a copy is then kept
            // for drawing.
            QuarerenAlg.mtReload2(_ptrMTC, ref mt);
            _structMT.Copy(ref mt);

            int flags = _structMT.Head.LMOFlags;
            int i;
            // Flags are read as a contiguous prefix, and the loop stops at the first clear bit:
            // LMOFlags 0b1011 yields two areas, and bit 3 is ignored.
            for (i = 0; i < 16; i++)
            {
                if ((flags & (1 << i)) == 0)
                {
                    break;
                }

                // Ids are 1-based and written into the local copy, where DrawLMO reads them for
                // the M1, M2, ... labels.
                _structMT.LMOArray[i].id = (byte)(i + 1);
                var pg = _pgArray[i];
                if (pg == null)
                {
                    pg = new PathGeometry();
                    _pgArray[i] = pg;
                }

                ChangeLMO_Canvas(ref _structMT.LMOArray[i], pg, ref _textPosArray[i]);
            }
            _lmoCount = i;

            flags = _structMT.Head.ShieldFlags;
            // The same prefix rule applies to up to 8 shields, whose geometry goes to slots
            // 16..23.
            for (i = 0; i < 8; i++)
            {
                if ((flags & (1 << i)) == 0)
                {
                    break;
                }

                _structMT.ShieldArray[i].id = (byte)(i + 1);
                var pg = _pgArray[i + 16];
                if (pg == null)
                {
                    pg = new PathGeometry();
                    _pgArray[i + 16] = pg;
                }

                ChangeSHD_Canvas(ref _structMT.ShieldArray[i], pg);
            }
            _shieldCount = i;
        }

        /// <summary>
        /// 根据测温数据更新结果.
        /// </summary>
        /// <param name="dataFrame"></param>
        public void Update(ref DataFrame dataFrame)
        {
            // Returning here leaves _isAlarmed as it was, which is false for a new instance.
            if (!_mt_isInited)
            {
                return;
            }

            int res;
            res = QuarerenAlg.mtCheck2(_ptrMTC,
                dataFrame.Head,
                dataFrame.Temp,
                ref _structMTR);
            // Reset on every call, so a nonzero result from mtCheck2 reads as not alarmed.
            _isAlarmed = false;
            if (res == 0)
            {
                // Alarmed when the global area or any active LMO has an alarmLevel above 0; the
                // loop stops at the first hit.
                _isAlarmed = _structMTR.GMR.alarmLevel > 0;
                for (int i = 0; i < _lmoCount; i++)
                {
                    if (_structMTR.LMRArray[i].alarmLevel > 0)
                    {
                        _isAlarmed = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 绘制GMO
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="mo"></param>
        /// <param name="mr"></param>
        private void DrawGMO(
            DrawingContext dc,
            ref xxxmeasure mo,
            ref xxxresult mr)
        {
            // One brush serves both labels, red when the global result's alarmLevel is above 0.
            Brush brush = CanvasStatic.BrushWhite;
            if (mr.alarmLevel > 0)
            {
                brush = CanvasStatic.BrushRed;
            }
            FormattedText ft;
            // One decimal place, e.g. 36.456 becomes 36.5; ToString gets no provider, so the
            // decimal separator follows the current culture.
            ft = new FormattedText(
                    mr.min.ToString("F1"),
                    CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    CanvasStatic.TextTypeface,
                    CanvasStatic.TextFontSize1,
                    brush);
            // Kept in fields because DrawGMO_Track reuses these texts, so DrawGMO has to run
            // before it in each Draw.
            _ftMin = ft;

            ft = new FormattedText(
                    mr.max.ToString("F1"),
                    CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    CanvasStatic.TextTypeface,
                    CanvasStatic.TextFontSize1,
                    brush);
            _ftMax = ft;

            // Centres each text in its box: the min label goes at x = 645 + (70 - width)/2, y =
            // 455 + (25 - height)/2, and the max label uses the same formula with y from 0.
            __tmpRect.X = _canvasD2D.irRectMin.X + (_canvasD2D.irRectMin.Width - _ftMin.Width) / 2;
            __tmpRect.Y = _canvasD2D.irRectMin.Y + (_canvasD2D.irRectMin.Height - _ftMin.Height) / 2;
            dc.DrawText(_ftMin, __tmpRect.Location);

            __tmpRect.X = _canvasD2D.irRectMax.X + (_canvasD2D.irRectMax.Width - _ftMax.Width) / 2;
            __tmpRect.Y = _canvasD2D.irRectMax.Y + (_canvasD2D.irRectMax.Height - _ftMax.Height) / 2;
            dc.DrawText(_ftMax, __tmpRect.Location);
        }

        /// <summary>
        /// 测温点跟踪最高/最低温. 
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="mo"></param>
        /// <param name="mr"></param>
        private void DrawGMO_Track(
            DrawingContext dc,
            ref xxxmeasure mo,
            ref xxxresult mr)
        {
            Brush brush = CanvasStatic.BrushWhite;
            if (mr.alarmLevel > 0)
            {
                brush = CanvasStatic.BrushRed;
            }

            // Track markers use the solid lime pen, and the text brush follows the same alarm rule
            // as DrawGMO.
            Pen pen = CanvasStatic.PenLimeGreen;
            xxxmeasureflags flags = mo.measureflags;
            if (flags.HasFlag(xxxmeasureflags.track_max))
            {
                // 测温点跟踪最高温. 
                _canvasD2D.T2D(mr.maxX, mr.maxY, ref __tmpPoint1);
                // T2D has turned the hottest pixel's data position into canvas pixels. DrawTrack
                // marks it, and DrawTrackText receives the max text, the point and irRectImage.
                CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);

                // Recolours the text created in DrawGMO during the same Draw.
                _ftMax.SetForegroundBrush(brush);
                CanvasStatic.DrawTrackText(dc, _ftMax, ref __tmpPoint1, ref _canvasD2D.irRectImage);
            }

            if (flags.HasFlag(xxxmeasureflags.track_min))
            {
                // 测温点跟踪最低温. 
                _canvasD2D.T2D(mr.minX, mr.minY, ref __tmpPoint1);
                CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);

                _ftMin.SetForegroundBrush(brush);
                CanvasStatic.DrawTrackText(dc, _ftMin, ref __tmpPoint1, ref _canvasD2D.irRectImage);
            }
        }

        /// <summary>
        /// 绘制LMO
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="mo"></param>
        /// <param name="mr"></param>
        private void DrawLMO(
            DrawingContext dc,
            ref xxxmeasure mo,
            ref xxxresult mr,
            PathGeometry pg,
            ref Point textPos)
        {
            // 绘制轨迹点.
            Pen pen;
            // Point crosses are drawn with a solid pen; polylines and polygons get a dashed one.
            xxxmeasuretype type = mo.measuretype;

            if (type == xxxmeasuretype.point)
            {
                pen = CanvasStatic.PenLimeGreen;
            }
            else
            {
                pen = CanvasStatic.PenLimeGreenDash;
            }
            dc.DrawGeometry(null, pen, pg);

            // 绘制文本.
            pen = CanvasStatic.PenLimeGreen;
            xxxmeasureflags flags = mo.measureflags;

            // Max/min tracking markers are drawn only for non-point areas.
            if (type != xxxmeasuretype.point)
            {
                if (flags.HasFlag(xxxmeasureflags.track_max))
                {
                    // 测温点跟踪最高温. 
                    _canvasD2D.T2D(mr.maxX, mr.maxY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }

                if (flags.HasFlag(xxxmeasureflags.track_min))
                {
                    // 测温点跟踪最低温. 
                    _canvasD2D.T2D(mr.minX, mr.minY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }
            }

            xxxtextpos textpos = mo.textpos;
            // The label starts with the 1-based id. A point adds its average (M3: 25.4); other
            // types add one CRLF-separated line for each set plot flag, e.g. plot_max and plot_min
            // give M3, Max: 40.2, Min: 21.0 on three lines. string.Format formats these numbers
            // with the current culture.
            string cs = string.Format("M{0}", mo.id);
            if (mo.measuretype == xxxmeasuretype.point)
            {
                cs += string.Format(": {0:F1}",
                        mr.avg);
            }
            else
            {
                if (flags.HasFlag(xxxmeasureflags.plot_max))
                {
                    cs += string.Format("\r\nMax: {0:F1}",
                        mr.max);
                }

                if (flags.HasFlag(xxxmeasureflags.plot_avg))
                {
                    cs += string.Format("\r\nAvg: {0:F1}",
                        mr.avg);
                }

                if (flags.HasFlag(xxxmeasureflags.plot_min))
                {
                    cs += string.Format("\r\nMin: {0:F1}",
                        mr.min);
                }
            }

            Brush brush;
            if (mr.alarmLevel <= 0)
            {
                brush = CanvasStatic.BrushWhite;
            }
            else
            {
                brush = CanvasStatic.BrushRed;
            }
            var ft = new FormattedText(
                    cs,
                    CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    CanvasStatic.TextTypeface,
                    CanvasStatic.TextFontSize1,
                    brush);

            double x, y;
            double dx = ft.Width;
            double dy = ft.Height;
            // Places the text box 4 px from the anchor: LeftTop puts it up-left, LeftBottom
            // down-left, RightTop up-right, and any other value down-right. For example, anchor
            // (160,120) with 40×16 text and LeftTop gives (116,100).
            if (xxxtextpos.LeftTop == textpos)
            {
                x = textPos.X - dx - ConstTrack_TextDx;
                y = textPos.Y - dy - ConstTrack_TextDy;
            }
            else if (xxxtextpos.LeftBottom == textpos)
            {
                x = textPos.X - dx - ConstTrack_TextDx;
                y = textPos.Y + ConstTrack_TextDy;
            }
            else if (xxxtextpos.RightTop == textpos)
            {
                x = textPos.X + ConstTrack_TextDx;
                y = textPos.Y - dy - ConstTrack_TextDy;
            }
            else
            {
                x = textPos.X + ConstTrack_TextDx;
                y = textPos.Y + ConstTrack_TextDy;
            }

            // 绘制文本背景框.
            __tmpRect.X = x;
            __tmpRect.Y = y;
            __tmpRect.Width = dx;
            __tmpRect.Height = dy;
            // The translucent backing is drawn first so the text lies on top of it.
            dc.DrawRectangle(CanvasStatic.BrushBlackA, null, __tmpRect);

            dc.DrawText(ft, __tmpRect.Location);
        }

        /// <summary>
        /// 绘制LMO - glyph.
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="mo"></param>
        /// <param name="mr"></param>
        private void DrawLMO_Glyph(
            DrawingContext dc,
            ref xxxmeasure mo,
            ref xxxresult mr,
            PathGeometry pg,
            ref Point textPos)
        {
            // 绘制轨迹点.
            xxxmeasuretype type = mo.measuretype;

            // Same pen and marker rules as DrawLMO; only the label and the text rendering differ.
            Pen pen = type == xxxmeasuretype.point
                ? CanvasStatic.PenLimeGreen
                : CanvasStatic.PenLimeGreenDash;
            dc.DrawGeometry(null, pen, pg);

            // 绘制文本.
            pen = CanvasStatic.PenLimeGreen;
            xxxmeasureflags flags = mo.measureflags;
            string s;
            if (type != xxxmeasuretype.point)
            {
                if (flags.HasFlag(xxxmeasureflags.track_max))
                {
                    // 测温点跟踪最高温. 
                    _canvasD2D.T2D(mr.maxX, mr.maxY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }

                if (flags.HasFlag(xxxmeasureflags.track_min))
                {
                    // 测温点跟踪最低温. 
                    _canvasD2D.T2D(mr.minX, mr.minY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }

                // Compact one-line labels, e.g. M2=H40.2=L21.0 for areas and M2=A25.4 for points.
                s = string.Format("M{0}=H{1:F1}=L{2:F1}", mo.id, mr.max, mr.min);
            }
            else
            {
                s = string.Format("M{0}=A{1:F1}", mo.id, mr.avg);
            }

            Brush brush = CanvasStatic.BrushWhite;
            if (mr.alarmLevel > 0)
            {
                brush = CanvasStatic.BrushRed;
            }
            // __tmpRect is passed by ref and used as the background box right after, so its
            // position and size come from GetGlyphRun. The run is drawn after the box so it sits
            // on top.
            GlyphRun gr = CanvasStatic.GetGlyphRun(s, ref textPos, ref __tmpRect, ConstTrack_TextWidth);

            // 绘制文本背景框.
            dc.DrawRectangle(CanvasStatic.BrushBlackA, null, __tmpRect);
            dc.DrawGlyphRun(brush, gr);
        }

        //绘制.
        public void Draw(DrawingContext dc)
        {
            // 绘制基础图层.
            DrawGMO(dc, ref _structMT.GMO, ref _structMTR.GMR);

            // 屏蔽区域
            for (int i = 0; i < _shieldCount; i++)
            {
                // The infrared pass draws GMO labels, shields, LMOs and GMO tracking. Shields,
                // LMOs and tracking are then repeated under visTransform, while the GMO min/max
                // labels are drawn only once.
                dc.DrawGeometry(null, CanvasStatic.PenLimeGreen, _pgArray[16 + i]);
            }

            // LMO区域，轨迹点.
            var lmrArray = _structMTR.LMRArray;
            // Indexes stay in step: LMO i, result i, geometry slot i and label anchor i.
            for (int i = 0; i < _lmoCount; i++)
            {
                DrawLMO(dc,
                        ref _structMT.LMOArray[i],
                        ref lmrArray[i],
                        _pgArray[i],
                        ref _textPosArray[i]);
            }

            // GMO 跟踪
            DrawGMO_Track(dc, ref _structMT.GMO, ref _structMTR.GMR);

            // 绘制可见光图层.
            dc.PushTransform(_canvasD2D.visTransform);

            // 屏蔽区域
            for (int i = 0; i < _shieldCount; i++)
            {
                // Same geometry as in the infrared pass; the pushed transform scales and shifts it
                // into the visible half.
                dc.DrawGeometry(null, CanvasStatic.PenLimeGreen, _pgArray[16 + i]);
            }

            // LMO区域，轨迹点.
            lmrArray = _structMTR.LMRArray;
            for (int i = 0; i < _lmoCount; i++)
            {
                DrawLMO(dc,
                        ref _structMT.LMOArray[i],
                        ref lmrArray[i],
                        _pgArray[i],
                        ref _textPosArray[i]);
            }

            // GMO 跟踪
            DrawGMO_Track(dc, ref _structMT.GMO, ref _structMTR.GMR);

            // Pops the transform pushed above; without it, later drawing on dc would inherit the
            // mapping.
            dc.Pop();
        }
    }
}
