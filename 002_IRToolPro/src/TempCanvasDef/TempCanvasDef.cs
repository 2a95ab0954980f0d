/*
 * Renders a thermal frame on a WPF canvas, together with its measurement overlay, palette bar and
 * an optional temperature readout under the mouse, and saves frames and chart series to files.
 * BeginUpdate sizes the canvas and must run before UpdateData, Measure_LoadTemplate, FocusSetRect
 * and ChartBeginSave, which all return early or fail until it has; EndUpdate undoes it. Each
 * UpdateData stores the frame's head, temperature and bitmap pointers in the shared _D2D object,
 * and MouseItem and SaveFile read the frame from there. Measure_LoadTemplate rebuilds the chart
 * items, and their order fixes the columns that ChartSave writes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

using WpfSDK.SDKDef;
using WpfSDK;

using IRToolPro.CoreDef;
using IRToolPro.ResourceDef;

using Rect = System.Windows.Rect;
using System.Globalization;
using Win32Helper = WpfSDK.SDKDef.Win32Helper;
using Color = System.Windows.Media.Color;

namespace IRToolPro.TempCanvasDef
{
    /// <summary>
    /// Visual that shows the average temperature and the data coordinates under the mouse, in a
    /// small box placed up and to the left of the cursor.
    /// </summary>
    class MouseItem : DrawingVisual
    {
        private TempCanvas _canvas;
        private TempCanvasD2D _canvasConfig;
        private xxxmeasure _mo;//矩形测温 points[0,1,2]=x,y,width
        private xxxresult _mr;

        private Rect _textRect;
        private Point _position;
        private FormattedText _ft;

        /// <summary>
        /// Padding added around the text while the box is placed, and taken back off before it is
        /// drawn.
        /// </summary>
        private const double MouseTextDelta = 6.0;

        public MouseItem(TempCanvas canvas)
        {
            this._canvas = canvas;
            this._canvasConfig = canvas._D2D;

            this._mo = xxxmeasure.Create();
            _mo.measuretype = xxxmeasuretype.point;
            // Point measurement with a radius of 1, so the result covers the temperature pixels
            // under the mouse.
            _mo.xydata[2] = 1;
        }

        /// <summary>
        /// Builds the readout text and places its box above and to the left of _position; a box
        /// that would run off the top or left edge is moved to the cursor on that axis. Example:
        /// cursor (100,50) with 40x30 text gives a box at 57,17 of size 40x30, ending 3 pixels
        /// before the cursor. At cursor (10,10) both edges overflow, so the box starts at the
        /// cursor, moves 16 further down and right, and ends up at 29,29.
        /// </summary>
        private void CreateFormattedText()
        {
            _ft = new FormattedText(
                string.Format("{0:F1}\nX: {1}, Y: {2}", _mr.avg, _mo.xydata[0], _mo.xydata[1]),
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                CanvasStatic.TextTypeface, CanvasStatic.TextFontSize1,
                CanvasStatic.BrushTextFg);


            double w = _ft.Width + MouseTextDelta;
            double h = _ft.Height + MouseTextDelta;
            _textRect.X = _position.X - w;
            _textRect.Y = _position.Y - h;
            _textRect.Width = w;
            _textRect.Height = h;

            // Computed before the two corrections, because afterwards neither coordinate is
            // negative; the extra 16-pixel shift applies only when both edges overflow.
            bool adjust = (_textRect.X < 0 && _textRect.Y < 0);
            if (_textRect.X < 0)
            {
                _textRect.X = _position.X;
            }
            if (_textRect.Y < 0)
            {
                _textRect.Y = _position.Y;
            }
            if (adjust)
            {
                _textRect.X += 16;
                _textRect.Y += 16;
            }

            // The 3-pixel offset and shrinking by MouseTextDelta bring the box back to the text
            // size, 3 pixels clear of the cursor; UpdateData draws its background at that size.
            _textRect.X += 3;
            _textRect.Y += 3;
            _textRect.Width -= MouseTextDelta;
            _textRect.Height -= MouseTextDelta;
        }
    

        /// <summary>
        /// Opening and closing an empty drawing erases the readout.
        /// </summary>
        public void ClearData()
        {
            DrawingContext dc = this.RenderOpen();
            dc.Close();
        }

        /// <summary>
        /// 已关联CanvasConfig->DataFrame的H264, Temp, Bmp
        /// </summary>
        public void UpdateData()
        {
            // Measures at the current data coordinates using the frame pointers last stored by
            // TempCanvas.UpdateData, so a new frame refreshes the value even when the mouse does
            // not move.
            QuarerenAlg.mtGetResult(_canvasConfig.PtrDfh, _canvasConfig.PtrDfd, ref _mo, ref _mr);
            CreateFormattedText();

            DrawingContext dc = this.RenderOpen();
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _textRect);
            dc.DrawText(_ft, _textRect.Location);
            dc.Close();
        }

        public void UpdateData(ref Point position)
        {
            // Converts the canvas position into data coordinates, written in place into _mo. The
            // position is passed by reference and is stored only after this call.
            _canvasConfig.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref position);
            this._position = position;

            UpdateData();
        }
    }

    /// <summary>
    /// 画板，
    /// OverlayUpdate / FrameUpdate / Clear
    /// </summary>
    public class TempCanvas : Canvas
    {
        /// <summary>
        /// Visual children hosted by the canvas. The list order is the draw order, so the mouse
        /// readout, added last, appears above the overlay.
        /// </summary>
        internal VisualCollection _visualList;
        internal TempCanvasD2D _D2D;
        private readonly MeasureTemplate _mt;
        private readonly DrawingVisual _dvMeasure;//测温模板层
        internal readonly ObservableCollection<ChartItem> _chartItemList;

        private readonly MouseItem _mouseItem;//鼠标测温层
        
        private bool _enableMouseMeasure;//鼠标测温层

        private bool _inited;//Size变化后，清零！！！

        public TempCanvas()
        {
            _visualList = new VisualCollection(this);

            // In the designer only the empty visual list exists, and every other field stays null.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            _D2D = new TempCanvasD2D();
            _mt = new MeasureTemplate(_D2D);//实时数据的Template
            _dvMeasure = new DrawingVisual();
            _visualList.Add(_dvMeasure);
            _chartItemList = new ObservableCollection<ChartItem>();

            _mouseItem = new MouseItem(this);
            _visualList.Add(_mouseItem);

            _ptcCustom = ptc_custom.Create();

            MouseMove += TempCanvas_MouseMove;
        }

        public bool EnableMouseMeasure
        {
            get { return _enableMouseMeasure; }
            set
            {
                // Any change clears the readout, so no stale value stays on screen after the
                // feature is switched off.
                if (value != _enableMouseMeasure)
                {
                    _enableMouseMeasure = value;
                    _mouseItem.ClearData();
                }
            }
        }

        /// <summary>
        /// ！！！非常耗时
        /// </summary>
        private void TempCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // No mouse measurement happens until a frame has arrived: BeginUpdate and EndUpdate
            // reset PtrBfd to zero, and only UpdateData sets it.
            if (_D2D.PtrBfd == IntPtr.Zero || _enableMouseMeasure == false)
            {
                return;
            }
            
            Point position = e.GetPosition(this);

            _mouseItem.UpdateData(ref position);
        }

        /// <summary>
        /// VisualChildrenCount and GetVisualChild expose _visualList to WPF; this is how the
        /// DrawingVisuals get rendered.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return _visualList.Count; }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return _visualList[index];
        }

        ptc_custom _ptcCustom;

        /// <summary>
        /// Returns the negative result of ChangeSize without marking the canvas as initialised.
        /// Otherwise it sets up the template, keeps the chart for later calls and sizes the canvas
        /// to the output size.
        /// </summary>
        public int BeginUpdate(int dataWidth, int dataHeight, SciChartSurface sciChart)
        {
            int rt = _D2D.ChangeSize(dataWidth, dataHeight);
            if (0 > rt)
            {
                return rt;
            }
            this._inited = true;
            _mt.InitTemplate(dataWidth, dataHeight);//width,height,shield,lmoCount
            _sciChart = sciChart;

            _D2D.PtrBfd = IntPtr.Zero;//// dataFrame都改变了！！！

            this.Width = _D2D.OutputWidth;
            this.Height = _D2D.OutputHeight;

            return rt;
        }

        public void EndUpdate()
        {
            // Repeated calls, or a call made without BeginUpdate, do nothing.
            if (this._inited == false) return;//！！！

            this._inited = false;

            _D2D.PtrBfd = IntPtr.Zero;//DataFrame非空时，立即改变
            _dvMeasure.RenderOpen().Close();
            _mouseItem.ClearData();
            // Chart series are removed together with their items, and an open chart export is
            // closed.
            _sciChart.RenderableSeries.Clear();
            _chartItemList.Clear();
            if (_chartIsSaving)
            {
                ChartEndSave();
            }
        }

        /// <summary>
        /// The frame pointers are stored first because the template update, WritePixels, the
        /// overlay and the mouse readout all read them. Chart points are appended inside one
        /// suspended-update block, and a CSV row is written only when updateChart is set and an
        /// export is open.
        /// </summary>
        public void UpdateData(ref DateTime dt, ref DataFrame dataFrame, bool updateChart)
        {
            if (_inited == false)
            {
                return;
            }

            _D2D.PtrDfh = dataFrame.Head;
            _D2D.PtrDfd = dataFrame.Temp;
            _D2D.PtrBfd = dataFrame.Bmp;

            _mt.Update(ref dataFrame);

            // Copies the bitmap buffer into the shared WriteableBitmap, which DrawFrameOverlay
            // then draws.
            _D2D.wbImage.WritePixels(_D2D.wbSrcRect, _D2D.PtrBfd, _D2D.wbBufferSize, _D2D.wbStride);

            using (DrawingContext dc = _dvMeasure.RenderOpen())
            {
                DrawFrameOverlay(dc);
            }

            if (_enableMouseMeasure)
            {
                _mouseItem.UpdateData();
            }

            if (updateChart)
            {
                IUpdateSuspender suspender = _sciChart.SuspendUpdates();
                _mt.ChartUpdate(ref dt);
                suspender.Dispose();

                if (_chartIsSaving)
                {
                    ChartSave(ref dt);
                }
            }
        }

        public bool IsAlarmed
        {
            get { return _mt._isAlarmed; }
        }

        /// <summary>
        /// 显示VideoView图像
        /// </summary>
        public void DrawFrameOverlay(DrawingContext dc)
        {
            // Draws the image, then the palette bar with a black border, then the measurement
            // template, then the dashed focus rectangle when FocusShow is set; each item paints
            // over the earlier ones.
            dc.DrawImage(_D2D.wbImage, _D2D.RectImage);
            dc.DrawImage(_D2D.Palette.wb, _D2D.RectPalette);
            dc.DrawRectangle(null, CanvasStatic.PenBlack, _D2D.RectPalette);
            _mt.Draw(dc);
            if (FocusShow)
            {
                dc.DrawRectangle(null, CanvasStatic.PenLimeGreenDash, _focusRect2);
            }
        }

        /// <summary>
        /// 渲染FrameData
        /// 渲染在1个新的ImageSource上
        /// 被Save使用
        /// </summary>
        private RenderTargetBitmap RenderCoverBitmap()
        {
            // Renders the same overlay as the live view into an off-screen bitmap at output size
            // and 96 DPI; SaveFile uses it as the JPEG cover.
            DrawingVisual dv = new DrawingVisual();

            RenderTargetBitmap rtb = new RenderTargetBitmap(_D2D.OutputWidth, _D2D.OutputHeight, 96, 96,
                PixelFormats.Pbgra32);

            DrawingContext dc;
            dc = dv.RenderOpen();
            DrawFrameOverlay(dc);
            dc.Close();

            rtb.Render(dv);

            return rtb;
        }

        public void Measure_LoadTemplate(ref WpfSDK.SDKDef.MeasureTemplate mt)
        {
            if (_inited == false)
            {
                return;
            }
            _mt.ChangeTemplate(ref mt);//绘制图表，完成

            // Chart series and items are rebuilt in the order given by ChartInitItems, then
            // coloured from that same order. An open chart export is closed because its header no
            // longer matches the new items.
            ChartEndSave();
            _sciChart.RenderableSeries.Clear();
            _chartItemList.Clear();
            _mt.ChartInitItems(_chartItemList);

            foreach (ChartItem item in _chartItemList)
            {
                _sciChart.RenderableSeries.Add(item._series);
            }
            ChartItem.InitColors(_chartItemList);

            this._ptcCustom.mt.Copy(ref mt);
        }

        public void Measure_ClearChart()
        {
            if (_sciChart == null)
            {
                return;
            }
            IUpdateSuspender suspender = _sciChart.SuspendUpdates();
            _mt.ChartClear();
            suspender.Dispose();
        }

        SciChartSurface _sciChart;

        /// <summary>
        /// 绘制Video+Overlay->Image，压缩为JPG，与数据一起写入File
        /// </summary>
        public unsafe int SaveFile(string filename, ref frame_file_header ffh)
        {
            // Returns -1 when no frame bitmap is available, -3 when the file cannot be opened, and
            // 0 otherwise, including when JPEG encoding failed.
            if (_D2D.PtrBfd == IntPtr.Zero || _D2D.wbImage == null)
            {
                return -1;
            }

            //ffdata 实时数据
            IntPtr savePtc = _D2D.savePtc;

            // The savePtc block is filled at fixed offsets: 128 bytes plus two bytes per data
            // pixel copied from PtrDfh at 16520, ffh at 8, and _ptcCustom at 136.
            int offset = 16520;
            Win32Helper.memcpy(savePtc + offset, _D2D.PtrDfh, 128 + _D2D.DataPixels * 2);

            offset = 8;
            Marshal.StructureToPtr(ffh, savePtc + offset, false);

            offset = 136;
            Marshal.StructureToPtr(_ptcCustom, savePtc + offset, false);

            // Stays 0 if encoding throws or fills the whole buffer; the file then holds no cover
            // image, only the savePtc block.
            uint jpgBytesWritten = 0;
            try
            {
                RenderTargetBitmap rtbCover = RenderCoverBitmap();

                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(rtbCover));

                // The JPEG is written straight into saveBuffer and is limited to
                // Const_CoverImageSizeMax bytes.
                UnmanagedMemoryStream ums = new UnmanagedMemoryStream(
                    (byte*)_D2D.saveBuffer.ToPointer(),
                    TempCanvasD2D.Const_CoverImageSizeMax,
                    TempCanvasD2D.Const_CoverImageSizeMax,
                    FileAccess.Write);

                encoder.Save(ums);

                jpgBytesWritten = (uint)ums.Position;
                ums.Close();

                if (jpgBytesWritten >= TempCanvasD2D.Const_CoverImageSizeMax)
                {
                    jpgBytesWritten = 0;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message);
            }

            IntPtr filePtr = Win32Helper._wfopen(filename, "wb");
            if (filePtr == IntPtr.Zero)
            {
                return -3;
            }
            
            // File layout: the JPEG bytes come first, then savePtcSize bytes of savePtc.
            Win32Helper.fwrite(_D2D.saveBuffer, jpgBytesWritten, 1, filePtr);
            Win32Helper.fwrite(_D2D.savePtc, (uint)_D2D.savePtcSize, 1, filePtr);
            Win32Helper.fclose(filePtr);
            return 0;
        }

        /// <summary>
        /// The palette is swapped only for an index from 0 to PaletteCount-1, but paletteType and
        /// the stretch settings are stored in _ptcCustom either way and go into the next saved
        /// file.
        /// </summary>
        public void ChangeImage(int paletteType, ref strech_control strechControl)
        {
            if (paletteType >= 0 && paletteType < SDKContext.PaletteCount)
            {
                _D2D.Palette = SDKContext.Palettes[paletteType];
            }
            _ptcCustom.palette = paletteType;
            _ptcCustom.sc = strechControl;
        }

        private bool _chartIsSaving;
        private StreamWriter _chartSW;
        private DateTime _chartTime;
        private int _chartSaveCount;

        /// <summary>
        /// Returns -1 if the canvas is not initialised, an export is already open or there are no
        /// chart items; -2 if creating or writing the file throws; and 0 once the header row is
        /// written. The header is "Time" followed by each item name, with comma and tab between
        /// them.
        /// </summary>
        public int ChartBeginSave(ref DateTime dt, string filename)
        {
            if (!this._inited || this._chartIsSaving || _chartItemList.Count <= 0)
            {
                return -1;
            }

            int rt = -2;
            try
            {
                _chartSW = File.CreateText(filename);

                string line = "Time";
                foreach (ChartItem item in _chartItemList)
                {
                    line += string.Format(",\t{0}", item.Name);
                }
                _chartSW.WriteLine(line);

                _chartTime = dt;
                _chartSaveCount = 0;
                _chartIsSaving = true;

                rt = 0;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message);
            }
            return rt;
        }

        /// <summary>
        /// Writes one row: the timestamp with milliseconds, then each item's current value to one
        /// decimal place, in the same item order as the header.
        /// </summary>
        private void ChartSave(ref DateTime dt)
        {
            string line = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
            foreach (ChartItem item in _chartItemList)
            {
                line += string.Format(",\t{0:F1}", item.Current);
            }

            this._chartSW.WriteLine(line);

            _chartTime = dt;
            _chartSaveCount++;
        }

        /// <summary>
        /// 必须在UI线程上调用
        /// </summary>
        public void ChartEndSave()
        {
            if (_chartIsSaving == false)
            {
                return;
            }

            _chartSW.Close();
            _chartIsSaving = false;
        }

        private Rect _focusRect2;
        public bool FocusShow;

        /// <summary>
        /// x,y - tempCanvas FxD
        /// </summary>
        public void FocusSetRect(ref xxxfocusrect focusRect)
        {
            // Ignores the call before BeginUpdate and for empty or inverted rectangles.
            if (this._inited == false || focusRect.xmax <= focusRect.xmin || focusRect.ymax <= focusRect.ymin)
            {
                return;
            }

            // The bounds are inclusive, hence the +1, and are scaled from data to canvas pixels.
            // Example: xmin 10, xmax 19 and ScaleX 2 give X 20 and Width 20. The rectangle is
            // drawn only on the next overlay render with FocusShow set.
            _focusRect2.X = focusRect.xmin * _D2D.ScaleX;
            _focusRect2.Width = (focusRect.xmax - focusRect.xmin + 1) * _D2D.ScaleX;
            _focusRect2.Y = focusRect.ymin * _D2D.ScaleY;
            _focusRect2.Height = (focusRect.ymax - focusRect.ymin + 1) * _D2D.ScaleY;
        }
    }

}
