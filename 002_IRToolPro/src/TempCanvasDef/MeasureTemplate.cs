/*
 * Wraps a native temperature-measurement template handle and turns its regions and results into
 * WPF overlay drawings and SciChart line series. ChangeTemplate pushes a template to the native
 * side and keeps a local copy. It also builds canvas-space geometry for up to 16 measure regions
 * and 8 shield quadrilaterals, and creates a series for every max/min/avg value flagged for
 * plotting. Update runs the native check for a data frame into one shared result struct and
 * derives an alarm flag; Draw and ChartUpdate then read that same struct to paint labels and
 * append chart points. Geometries, text anchors and series live in fixed arrays that are reused
 * across template changes, and Dispose releases the native handle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using IRToolPro.CoreDef;
using WpfSDK;
using SDKDef = WpfSDK.SDKDef;

namespace IRToolPro.TempCanvasDef
{
    public class MeasureTemplate : IDisposable
    {
        #region 结构定义

        /// <summary>
        /// Vertical offset used to move a polyline/polygon label above its first vertex, or below
        /// it when above would leave the canvas.
        /// </summary>
        protected const double ConstGeo_TextHeight = 16.0;//字符串高度

        /// <summary>
        /// Inner end of each arm of a point marker's cross, in canvas pixels from the centre,
        /// leaving a 10 px gap around the measured pixel.
        /// </summary>
        protected const double ConstGeo_CrossRadius = 5.0;//切点半长

        /// <summary>
        /// Outer end of each cross arm, so every arm is 13 - 5 = 8 px long.
        /// </summary>
        protected const double ConstGeo_CrossRadius2 = 13.0;//切点

        /// <summary>
        /// Horizontal gap between a region's text anchor and its label box in DrawLMO, applied left
        /// or right depending on the text position setting.
        /// </summary>
        protected const double ConstTrack_TextDx = 4.0;//份文本跟踪框偏移

        /// <summary>
        /// Vertical counterpart of ConstTrack_TextDx, applied above or below the anchor.
        /// </summary>
        protected const double ConstTrack_TextDy = 4.0;


        protected const double ConstTrack_TextWidth = 40.0;//份文本跟踪框大小

        protected const double ConstTrack_TextHeight = 16.0;

        
        /// <summary>
        /// Static scratch values shared by every instance; each method overwrites them before
        /// reading, so no value carries meaning between calls.
        /// </summary>
        private static Point __tmpPoint1;

        private static Point __tmpPoint2;

        private static Rect __tmpRect;
        #endregion

        #region 属性

        /// <summary>
        /// Supplies the image rectangle, scale factors, min/max label rectangles, data size and the
        /// T2D mapping used to place everything on the canvas.
        /// </summary>
        private readonly TempCanvasD2D _canvasD2D;

        /// <summary>
        /// Native handle from mtCreate; zero means no handle, and Dispose skips freeing in that
        /// case.
        /// </summary>
        private IntPtr _ptrMTC;//模板指针

        /// <summary>
        /// Local copy of the template last given to the native side; Draw, ChartUpdate and
        /// ChartInitItems read region shapes and flags from it.
        /// </summary>
        private SDKDef.MeasureTemplate _structMT;//模板结构

        /// <summary>
        /// Filled by mtCheck2 in Update and read afterwards by Draw and ChartUpdate, so it reflects
        /// the last checked frame.
        /// </summary>
        private SDKDef.MeasureTemplateResult _structMTR;//分析结果结构

        /// <summary>
        /// Number of leading shield slots built by ChangeTemplate; Draw paints only this many.
        /// </summary>
        private int _shieldCount;//屏蔽区数量

        /// <summary>
        /// Number of leading measure regions built by ChangeTemplate; it bounds the loops in
        /// Update, Draw, ChartUpdate and ChartInitItems.
        /// </summary>
        private int _lmoCount;//测温区域数量

        #region 文本几何数据

        /// <summary>
        /// Slots are created lazily and cleared and refilled on each template change rather than
        /// replaced.
        /// </summary>
        private readonly PathGeometry[] _pgArray;//几何图元 [0-15测温区，16-23屏蔽区]
        /// <summary>
        /// Canvas anchor for each region's label, written by ChangeLMO_Canvas and read by DrawLMO.
        /// </summary>
        private readonly Point[] _textPosArray;//16个区域的额定文字显示位置

        #endregion

        #region 曲线系列数据

        /// <summary>
        /// Slots 0-2 hold global max/min/avg; a region with id n uses 3n, 3n+1, 3n+2, so ids 1-16
        /// occupy 3-50.
        /// </summary>
        private readonly FastLineRenderableSeries[] _seriesArray;

        /// <summary>
        /// Parallel to _seriesArray, holding the same data series so ChartUpdate can append without
        /// casting.
        /// </summary>
        private readonly XyDataSeries<DateTime, float>[] _dataSeriesArray;
        #endregion

        #region 标志

        /// <summary>
        /// Set by ChangeTemplate; until then no series exist, so ChartUpdate returns early.
        /// </summary>
        private bool _mt_isInited;

        /// <summary>
        /// Result of the last Update: true when the global result or any active region reports an
        /// alarm level above zero.
        /// </summary>
        public bool _isAlarmed;

        #endregion

        #endregion

        #region 方法

        /// <summary>
        /// Creates the native template object and allocates every cache array up front; geometries
        /// and series stay null until ChangeTemplate needs them.
        /// </summary>
        public MeasureTemplate(TempCanvasD2D canvasD2D)
        {
            // The native object is created with fixed dimensions; InitTemplate and ChangeTemplate
            // later send the real data size in the template header.
            _ptrMTC = SDKDef.QuarerenAlg.mtCreate(160, 120);
            if (_ptrMTC == IntPtr.Zero)
            {
                throw new Exception("mtCreate fail");
            }
            _structMT = SDKDef.MeasureTemplate.Create();
            _structMTR = SDKDef.MeasureTemplateResult.Create();

            _canvasD2D = canvasD2D;

            // 16 measure-region geometries followed by 8 shield geometries.
            _pgArray = new PathGeometry[16 + 8];
            _textPosArray = new Point[16];

            // 3 global series plus 3 per region for 16 regions: 51 slots, indices 0-50.
            _seriesArray = new FastLineRenderableSeries[16 * 3 + 3];
            _dataSeriesArray = new XyDataSeries<DateTime, float>[16 * 3 + 3];
        }

        /// <summary>
        /// Frees the native handle; the rest of the state is managed objects left to the garbage
        /// collector.
        /// </summary>
        public void Dispose()
        {
            if (_ptrMTC == IntPtr.Zero)
            {
                return;
            }
            SDKDef.QuarerenAlg.mtFree(ref _ptrMTC);
        }

        /// <summary>
        /// 初始化模板 
        /// 实时采集、录像回放 前初始化
        /// </summary>
        /// <param name="dataWidth"></param>
        /// <param name="dataHeight"></param>
        public void InitTemplate(int dataWidth, int dataHeight)
        {
            // The header size is narrowed to ushort, so a dimension above 65535 would wrap.
            _structMT.Head.Width = (ushort)dataWidth;
            _structMT.Head.Height = (ushort)dataHeight;
            _structMT.Head.ShieldFlags = 0;
            _structMT.Head.LMOFlags = 0;

            // Loads an empty template (no shields, no measure regions) into the native object.
            SDKDef.QuarerenAlg.mtReload2(_ptrMTC, ref _structMT);

            // Cleared only in the local copy after the reload, so ChartUpdate and ChartInitItems
            // see no global series to plot until ChangeTemplate runs.
            _structMT.GMO.measureflags = 0;

            // With both counts at zero, Draw paints no regions and Update checks only the global
            // result.
            _lmoCount = 0;
            _shieldCount = 0;
        }

        /// <summary>
        /// Ensures the three global series exist for whichever of plot_max, plot_min and plot_avg
        /// are set. Series whose flag is clear are neither created nor removed.
        /// </summary>
        private void ChangeGMO_Chart(ref SDKDef.xxxmeasure mo)
        {
            SDKDef.xxxmeasureflags flags = mo.measureflags;
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_max))
            {
                // Reuses an existing series so points already collected survive a template change.
                FastLineRenderableSeries renderableSeries = _seriesArray[0];
                if (renderableSeries == null)
                {
                    renderableSeries = new FastLineRenderableSeries();
                    XyDataSeries<DateTime, float> dataSeries = new XyDataSeries<DateTime, float>();
                    // FifoCapacity makes the series keep only the newest 400 points, dropping
                    // older ones as new ones are appended.
                    dataSeries.FifoCapacity = 400;
                    renderableSeries.DataSeries = dataSeries;
                    _seriesArray[0] = renderableSeries;
                    _dataSeriesArray[0] = dataSeries;
                }
                // Renamed on every call even when the series already existed.
                renderableSeries.DataSeries.SeriesName = string.Format("GMax");
            }

            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_min))
            {
                FastLineRenderableSeries renderableSeries = _seriesArray[1];
                if (renderableSeries == null)
                {
                    renderableSeries = new FastLineRenderableSeries();
                    XyDataSeries<DateTime, float> dataSeries = new XyDataSeries<DateTime, float>();
                    dataSeries.FifoCapacity = 400;
                    renderableSeries.DataSeries = dataSeries;
                    _seriesArray[1] = renderableSeries;
                    _dataSeriesArray[1] = dataSeries;
                }
                renderableSeries.DataSeries.SeriesName = string.Format("GMin");
            }

            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_avg))
            {
                FastLineRenderableSeries renderableSeries = _seriesArray[2];
                if (renderableSeries == null)
                {
                    renderableSeries = new FastLineRenderableSeries();
                    XyDataSeries<DateTime, float> dataSeries = new XyDataSeries<DateTime, float>();
                    dataSeries.FifoCapacity = 400;
                    renderableSeries.DataSeries = dataSeries;
                    _seriesArray[2] = renderableSeries;
                    _dataSeriesArray[2] = dataSeries;
                }
                renderableSeries.DataSeries.SeriesName = string.Format("GAvg");
            }
        }

        /// <summary>
        /// Same pattern as ChangeGMO_Chart for one region. It relies on mo.id already set
        /// (ChangeTemplate assigns id = index + 1 first), since the slot is id * 3 + offset.
        /// </summary>
        private void ChangeLMO_Chart(ref SDKDef.xxxmeasure mo)
        {
            int id = mo.id;
            SDKDef.xxxmeasureflags flags = mo.measureflags;
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_max))
            {
                // Example: id 4 maps plot_max to slot 12, plot_min to 13, plot_avg to 14; id 0
                // would collide with the global slots.
                int indexSeries = id * 3;
                FastLineRenderableSeries renderableSeries = _seriesArray[indexSeries];
                if (renderableSeries == null)
                {
                    renderableSeries = new FastLineRenderableSeries();
                    XyDataSeries<DateTime, float> dataSeries = new XyDataSeries<DateTime, float>();
                    dataSeries.FifoCapacity = 400;
                    renderableSeries.DataSeries = dataSeries;
                    _seriesArray[indexSeries] = renderableSeries;
                    _dataSeriesArray[indexSeries] = dataSeries;
                }
                renderableSeries.DataSeries.SeriesName = string.Format("M{0}_Max", id);
            }

            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_min))
            {
                int indexSeries = id * 3 + 1;
                FastLineRenderableSeries renderableSeries = _seriesArray[indexSeries];
                if (renderableSeries == null)
                {
                    renderableSeries = new FastLineRenderableSeries();
                    XyDataSeries<DateTime, float> dataSeries = new XyDataSeries<DateTime, float>();
                    dataSeries.FifoCapacity = 400;
                    renderableSeries.DataSeries = dataSeries;
                    _seriesArray[indexSeries] = renderableSeries;
                    _dataSeriesArray[indexSeries] = dataSeries;
                }
                renderableSeries.DataSeries.SeriesName = string.Format("M{0}_Min", id);
            }

            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_avg))
            {
                int indexSeries = id * 3 + 2;
                FastLineRenderableSeries renderableSeries = _seriesArray[indexSeries];
                if (renderableSeries == null)
                {
                    renderableSeries = new FastLineRenderableSeries();
                    XyDataSeries<DateTime, float> dataSeries = new XyDataSeries<DateTime, float>();
                    dataSeries.FifoCapacity = 400;
                    renderableSeries.DataSeries = dataSeries;
                    _seriesArray[indexSeries] = renderableSeries;
                    _dataSeriesArray[indexSeries] = dataSeries;
                }
                renderableSeries.DataSeries.SeriesName = string.Format("M{0}_Avg", id);
            }
        }

        /// <summary>
        /// Rebuilds pg in canvas coordinates for a point, polyline or polygon region and sets its
        /// label anchor. Any other measure type leaves pg and textPos untouched.
        /// </summary>
        private void ChangeLMO_Canvas(ref SDKDef.xxxmeasure mo, PathGeometry pg,ref Point textPos)
        {
            
            SDKDef.xxxmeasuretype type = mo.measuretype;
            if (type == SDKDef.xxxmeasuretype.point)
            {
                double x = mo.xydata[0];
                double y = mo.xydata[1];

                // Image-to-canvas mapping used throughout: canvas = RectImage origin + pixel *
                // scale. For example, X 10, ScaleX 4, pixel 20 gives 90.
                x = _canvasD2D.RectImage.X + x * _canvasD2D.ScaleX;
                y = _canvasD2D.RectImage.Y + y * _canvasD2D.ScaleY;

                textPos.X = x;
                textPos.Y = y;

                pg.Clear();

                // Builds four separate arm figures (left, up, right, down), each running from 5 to
                // 13 px out from the centre, so the cross has an open middle.
                __tmpPoint1.X = x - ConstGeo_CrossRadius;
                __tmpPoint1.Y = y;
                __tmpPoint2.X = x - ConstGeo_CrossRadius2;
                __tmpPoint2.Y = y;
                PathFigure pf = new PathFigure();
                pf.StartPoint = __tmpPoint1;
                pf.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(pf);

                __tmpPoint1.X = x;
                __tmpPoint1.Y = y - ConstGeo_CrossRadius;
                __tmpPoint2.X = x;
                __tmpPoint2.Y = y - ConstGeo_CrossRadius2;
                pf = new PathFigure();
                pf.StartPoint = __tmpPoint1;
                pf.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(pf);

                __tmpPoint1.X = x + ConstGeo_CrossRadius;
                __tmpPoint1.Y = y;
                __tmpPoint2.X = x + ConstGeo_CrossRadius2;
                __tmpPoint2.Y = y;
                pf = new PathFigure();
                pf.StartPoint = __tmpPoint1;
                pf.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(pf);

                __tmpPoint1.X = x;
                __tmpPoint1.Y = y + ConstGeo_CrossRadius;
                __tmpPoint2.X = x;
                __tmpPoint2.Y = y + ConstGeo_CrossRadius2;
                pf = new PathFigure();
                pf.StartPoint = __tmpPoint1;
                pf.Segments.Add(new LineSegment(__tmpPoint2, true));
                pg.Figures.Add(pf);
            }
            else if (type == SDKDef.xxxmeasuretype.polyline || type == SDKDef.xxxmeasuretype.polygon)
            {
                ushort[] xydata = mo.xydata;
                int points = mo.points;
                double x = xydata[0];
                double y = xydata[1];

                __tmpPoint1.X = _canvasD2D.RectImage.X + x * _canvasD2D.ScaleX;
                __tmpPoint1.Y = _canvasD2D.RectImage.Y + y * _canvasD2D.ScaleY;

                // The label is anchored 16 px above the first vertex.
                textPos.X = __tmpPoint1.X;
                textPos.Y = __tmpPoint1.Y - ConstGeo_TextHeight;
                // If that anchor goes above the canvas top (negative Y), it flips to 16 px below
                // the vertex. For example, vertex Y 10 gives -6, so it becomes 26.
                if (textPos.Y < 0)
                {
                    textPos.Y = __tmpPoint1.Y + ConstGeo_TextHeight;
                }
                
                pg.Clear();
                PathFigure pf = new PathFigure();
                // IsClosed joins the last vertex back to the first, so only polygons get a closing
                // edge.
                if (type == SDKDef.xxxmeasuretype.polygon)
                {
                    pf.IsClosed = true;//首尾连接
                }
                pf.StartPoint = __tmpPoint1;
                // Reads points vertices as interleaved x,y pairs, starting from the second vertex
                // because the first is the start point.
                for (int i = 1; i < points; i++)
                {
                    x = xydata[i * 2];
                    y = xydata[i * 2 + 1];

                    __tmpPoint1.X = _canvasD2D.RectImage.X + x * _canvasD2D.ScaleX;
                    __tmpPoint1.Y = _canvasD2D.RectImage.Y + y * _canvasD2D.ScaleY;

                    pf.Segments.Add(new LineSegment(__tmpPoint1, true));
                }
                pg.Figures.Add(pf);
            }
        }

        /// <summary>
        /// Builds a closed four-corner outline for one shield area from the first eight xydata
        /// values, mapped to canvas coordinates like the measure regions.
        /// </summary>
        private void ChangeSHD_Canvas(ref SDKDef.xxxshield shield,PathGeometry pg)
        {
            ushort[] xydata = shield.xydata;
            double x = xydata[0];
            double y = xydata[1];

            __tmpPoint1.X = _canvasD2D.RectImage.X + x * _canvasD2D.ScaleX;
            __tmpPoint1.Y = _canvasD2D.RectImage.Y + y * _canvasD2D.ScaleY;

            pg.Clear();

            PathFigure pf = new PathFigure();

            pf.IsClosed = true;

            pf.StartPoint = __tmpPoint1;
            // Always exactly four corners: vertices 1-3 become segments after the start point, and
            // IsClosed adds the edge back to corner 0.
            for (int i = 1; i < 4; i++)
            {
                x = xydata[i * 2];
                y = xydata[i * 2 + 1];

                __tmpPoint1.X = _canvasD2D.RectImage.X + x * _canvasD2D.ScaleX;
                __tmpPoint1.Y = _canvasD2D.RectImage.Y + y * _canvasD2D.ScaleY;

                pf.Segments.Add(new LineSegment(__tmpPoint1, true));
            }

            pg.Figures.Add(pf);
        }

        /// <summary>
        /// 根据模板改变绘图
        /// 实时采集、录像回放 前无条件调用
        /// </summary>
        /// <param name="mt"></param>
        public void ChangeTemplate(ref SDKDef.MeasureTemplate mt)
        {
            // Set before any work, so ChartUpdate is enabled from now on.
            _mt_isInited = true;

            // The caller's template is modified through ref: its size is replaced with the canvas
            // data size before the native reload.
            mt.Head.Width = (ushort)_canvasD2D.DataWidth;
            mt.Head.Height = (ushort)_canvasD2D.DataHeight;

            // The native side is reloaded first; everything below only rebuilds the managed
            // drawing and chart caches from the copy.
            SDKDef.QuarerenAlg.mtReload2(_ptrMTC, ref mt);

            // From here on only the local copy is changed; the ids assigned below are not written
            // back into mt.
            _structMT.Copy(ref mt);

            //整体测温点处理
            ChangeGMO_Chart(ref _structMT.GMO);
            

            //局域测温区处理
            int flags = _structMT.Head.LMOFlags;
            int count;
            // Region bits are taken as a contiguous run from bit 0: the first clear bit ends the
            // loop. For example, flags 0b1011 yields 2 regions, and bit 3 is ignored.
            for (count = 0; count < 16; count ++)
            {
                // The local flags is an int, so shifts up to 15 stay in range.
                if ((flags & (1 << count)) == 0)
                    break;

                // Ids are 1-based and must be set before ChangeLMO_Chart, which derives series
                // slots from them.
                _structMT.LMOArray[count].id = unchecked((byte)(count + 1));

                PathGeometry pg = _pgArray[count];
                if (pg == null)
                {
                    pg = new PathGeometry();
                    _pgArray[count] = pg;
                }

                // Geometry first, then series, for each active region.
                ChangeLMO_Canvas(ref _structMT.LMOArray[count],pg, ref _textPosArray[count]);//设置画布上的跟踪框和文字域
                ChangeLMO_Chart(ref _structMT.LMOArray[count]);//设置图表上的曲线系列
            }
            // A later template with fewer regions lowers the count; geometries and series beyond
            // it stay allocated but are no longer drawn or updated.
            _lmoCount = count;

            flags = _structMT.Head.ShieldFlags;
            // Shields follow the same contiguous-bits rule over 8 bits and use geometry slots
            // 16-23.
            for (count = 0; count < 8; count++)
            {
                if ((flags & (1 << count)) == 0)
                    break;

                _structMT.ShieldArray[count].id = unchecked((byte)(count + 1));
             
                // Offset by 16 so shields never share slots with measure regions.
                PathGeometry pg = _pgArray[16 + count];
                if (pg == null)
                {
                    pg = new PathGeometry();
                    _pgArray[16 + count] = pg;
                }
                
                ChangeSHD_Canvas(ref _structMT.ShieldArray[count], pg);//设置画布上的区域边框
            }
            _shieldCount = count;
        }

        /// <summary>
        /// Runs the native check on one frame's header and temperatures, filling _structMTR, then
        /// recomputes _isAlarmed from it.
        /// </summary>
        public void Update(ref SDKDef.DataFrame dataFrame)
        {
            // mtCheck2 writes into _structMTR through ref; Draw and ChartUpdate read this struct
            // afterwards.
            int chk = SDKDef.QuarerenAlg.mtCheck2(_ptrMTC, dataFrame.Head, dataFrame.Temp, ref _structMTR);
            _isAlarmed = false;
            // Any non-zero return leaves the alarm flag false and skips the region scan.
            if (chk != 0)//warning
            {
                return;
            }
            // Starts from the global result; any active region with an alarm level above zero then
            // sets the flag, and the scan stops at the first one.
            _isAlarmed = _structMTR.GMR.alarmLevel > 0;
            for (int i = 0; i < _lmoCount; i ++)
            {
                if (_structMTR.LMRArray[i].alarmLevel > 0)
                {
                    _isAlarmed = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Paints the global min and max values, each centred in its fixed label rectangle, in red
        /// when alarmed. Optionally it marks the min/max pixel positions and draws the same text
        /// beside them.
        /// </summary>
        private void DrawGMO(DrawingContext dc, ref SDKDef.xxxmeasure mo, ref SDKDef.xxxresult mr)
        {
            Brush brush = CanvasStatic.BrushWhite;
            if (mr.alarmLevel > 0)
            {
                brush = CanvasStatic.BrushRed;
            }

            FormattedText formattedText1 = new FormattedText(mr.min.ToString("F1"), 
                CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize1, brush);
            FormattedText formattedText2 = new FormattedText(mr.max.ToString("F1"),
                CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize1, brush);


            // Centring: offset = (box size - text size) / 2. For example, a 60 px box and 24 px
            // text gives 18 px in from the left edge.
            __tmpRect.X = _canvasD2D.RectMin.X + (_canvasD2D.RectMin.Width - formattedText1.Width) / 2;
            __tmpRect.Y = _canvasD2D.RectMin.Y + (_canvasD2D.RectMin.Height - formattedText1.Height) / 2;
            dc.DrawText(formattedText1, __tmpRect.Location);

            __tmpRect.X = _canvasD2D.RectMax.X + (_canvasD2D.RectMax.Width - formattedText2.Width) / 2;
            __tmpRect.Y = _canvasD2D.RectMax.Y + (_canvasD2D.RectMax.Height - formattedText2.Height) / 2;
            dc.DrawText(formattedText2, __tmpRect.Location);

            brush = CanvasStatic.BrushWhite;
            if (mr.alarmLevel > 0)
            {
                brush = CanvasStatic.BrushRed;
            }

            Pen pen = CanvasStatic.PenLimeGreen;
            SDKDef.xxxmeasureflags measureflags = mo.measureflags;
            // The same FormattedText objects are reused for the tracking labels, so the value
            // shown beside the marker matches the fixed label.
            if (measureflags.HasFlag(SDKDef.xxxmeasureflags.track_max))
            {
                _canvasD2D.T2D(mr.maxX, mr.maxY, ref __tmpPoint1);
                CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                // Applies the brush to the whole text again before drawing it a second time.
                formattedText2.SetForegroundBrush(brush);
                CanvasStatic.DrawTrackText(dc, formattedText2, ref __tmpPoint1, ref _canvasD2D.RectImage);
            }
            if (measureflags.HasFlag(SDKDef.xxxmeasureflags.track_min))
            {
                _canvasD2D.T2D(mr.minX, mr.minY, ref __tmpPoint1);
                CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                formattedText1.SetForegroundBrush(brush);
                CanvasStatic.DrawTrackText(dc, formattedText1, ref __tmpPoint1, ref _canvasD2D.RectImage);
            }
        }

        /// <summary>
        /// Draws one region: its outline, its max/min tracking marks (not for point regions), and a
        /// multi-line label box placed at one of four corners of the anchor set by
        /// ChangeLMO_Canvas.
        /// </summary>
        private void DrawLMO(DrawingContext dc, ref SDKDef.xxxmeasure mo, ref SDKDef.xxxresult mr, PathGeometry pg, ref Point textPos)
        {
            Pen pen;

            SDKDef.xxxmeasuretype measureType = mo.measuretype;
            if (measureType == SDKDef.xxxmeasuretype.point)
            {
                pen = CanvasStatic.PenLimeGreen;
            }
            else
            {
                pen = CanvasStatic.PenLimeGreenDash;
            }
            // Point crosses use the solid pen; polylines and polygons use the dashed pen.
            dc.DrawGeometry(null, pen, pg);

            pen = CanvasStatic.PenLimeGreen;
            SDKDef.xxxmeasureflags measureflags = mo.measureflags;
            // A point region has no separate extreme positions to mark, so tracking marks are
            // drawn only for lines and areas.
            if (measureType != SDKDef.xxxmeasuretype.point)
            {
                if (measureflags.HasFlag(SDKDef.xxxmeasureflags.track_max))
                {
                    _canvasD2D.T2D(mr.maxX, mr.maxY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }
                if (measureflags.HasFlag(SDKDef.xxxmeasureflags.track_min))
                {
                    _canvasD2D.T2D(mr.minX, mr.minY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }
            }




            SDKDef.xxxtextpos textpos = mo.textpos;
            // For example, id 2 with plot_max and plot_avg gives "M2", "Max: 36.5" and "Avg: 30.1"
            // on separate lines. A point gives "M2: 30.1" regardless of flags.
            string fmt1 = string.Format("M{0}", mo.id);
            if (mo.measuretype == SDKDef.xxxmeasuretype.point)
            {
                fmt1 += string.Format(": {0:F1}", mr.avg);
            }
            else
            {
                if (measureflags.HasFlag(SDKDef.xxxmeasureflags.plot_max))
                {
                    fmt1 += string.Format("\r\nMax: {0:F1}", mr.max);
                }
                if (measureflags.HasFlag(SDKDef.xxxmeasureflags.plot_avg))
                {
                    fmt1 += string.Format("\r\nAvg: {0:F1}", mr.avg);
                }
                if (measureflags.HasFlag(SDKDef.xxxmeasureflags.plot_min))
                {
                    fmt1 += string.Format("\r\nMin: {0:F1}", mr.min);
                }
            }

            Brush brush = CanvasStatic.BrushWhite;
            if (mr.alarmLevel > 0)
            {
                brush = CanvasStatic.BrushRed;
            }

            FormattedText formattedText = new FormattedText(fmt1,
                CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize1, brush);
            double textWidth = formattedText.Width;
            double textHeight = formattedText.Height;
            
            double dx,dy;
            // The box sits off the anchor by 4 px in each axis. LeftTop puts its bottom-right
            // corner at anchor - (4,4), and any unlisted value falls to the RightBottom-style
            // placement.
            if (SDKDef.xxxtextpos.LeftTop == textpos)
            {
                dx = textPos.X - textWidth - ConstTrack_TextDx;
                dy = textPos.Y - textHeight - ConstTrack_TextDy;
            }
            else if (SDKDef.xxxtextpos.LeftBottom == textpos)
            {
                dx = textPos.X - textWidth - ConstTrack_TextDx;
                dy = textPos.Y + ConstTrack_TextDy;
            }
            else if (SDKDef.xxxtextpos.RightTop == textpos)
            {
                dx = textPos.X + ConstTrack_TextDx;
                dy = textPos.Y - textHeight - ConstTrack_TextDy;
            }
            else
            {
                dx = textPos.X + ConstTrack_TextDx;
                dy = textPos.Y + ConstTrack_TextDy;
            }

            __tmpRect.X = dx;
            __tmpRect.Y = dy;
            __tmpRect.Width = textWidth;
            __tmpRect.Height = textHeight;

            dc.DrawRectangle(CanvasStatic.BrushBlackA, null, __tmpRect);
            dc.DrawText(formattedText, __tmpRect.Location);
        }

        /// <summary>
        /// Single-line variant of DrawLMO that renders the label as a GlyphRun at the anchor
        /// itself, with no corner placement or flag-dependent lines.
        /// </summary>
        private void DrawLMO_Glyph(DrawingContext dc, ref SDKDef.xxxmeasure mo, ref SDKDef.xxxresult mr, PathGeometry pg, ref Point textPos)
        {
            SDKDef.xxxmeasuretype type = mo.measuretype;
            Pen pen;
            if (type == SDKDef.xxxmeasuretype.point)
            {
                pen = CanvasStatic.PenLimeGreen;
            }
            else
            {
                pen = CanvasStatic.PenLimeGreenDash;
            }
            dc.DrawGeometry(null, pen, pg);

            pen = CanvasStatic.PenLimeGreen;
            SDKDef.xxxmeasureflags flags = mo.measureflags;

            string textContent;
            if (type != SDKDef.xxxmeasuretype.point)
            {
                if ((flags & SDKDef.xxxmeasureflags.track_max) == SDKDef.xxxmeasureflags.track_max)
                {
                    _canvasD2D.T2D(mr.maxX, mr.maxY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }
                if ((flags & SDKDef.xxxmeasureflags.track_min) == SDKDef.xxxmeasureflags.track_min)
                {
                    _canvasD2D.T2D(mr.minX, mr.minY, ref __tmpPoint1);
                    CanvasStatic.DrawTrack(dc, __tmpPoint1, pen);
                }
                // For example, id 3 with max 40.2 and min 20.0 gives "M3=H40.2=L20.0".
                textContent = string.Format("M{0}=H{1:F1}=L{2:F1}", mo.id, mr.max, mr.min);
            }
            else
            {
                textContent = string.Format("M{0}=A{1:F1}", mo.id, mr.avg);
            }

            Brush brush = CanvasStatic.BrushWhite;
            if (mr.alarmLevel > 0)
            {
                brush = CanvasStatic.BrushRed;
            }

            // GetGlyphRun also writes the text bounds into __tmpRect, which the backing rectangle
            // below then uses.
            GlyphRun glyphRun = CanvasStatic.GetGlyphRun(textContent, ref textPos, ref __tmpRect, 21.0);
            dc.DrawRectangle(CanvasStatic.BrushBlackA, null, __tmpRect);
            dc.DrawGlyphRun(brush, glyphRun);
        }

        /// <summary>
        /// Paint order is shields, then regions, then the global labels; later drawings are painted
        /// over earlier ones.
        /// </summary>
        public void Draw(DrawingContext dc)
        {
            // Shield outlines are drawn with the solid pen and no text.
            for (int i = 0; i < _shieldCount; i ++)
            {
                dc.DrawGeometry(null, CanvasStatic.PenLimeGreen, _pgArray[16 + i]);
            }

            SDKDef.xxxresult[] lmrArray = _structMTR.LMRArray;
            for (int i = 0; i < _lmoCount; i++)
            {
                DrawLMO(dc, ref _structMT.LMOArray[i], ref lmrArray[i], _pgArray[i], ref _textPosArray[i]);
            }

            // Uses the results stored by the last Update; no check is run here.
            DrawGMO(dc, ref _structMT.GMO, ref _structMTR.GMR);
        }

        /// <summary>
        /// Appends the last Update's results at time dt to every series whose plot flag is set. It
        /// depends on ChangeTemplate having created exactly those series under the same flags.
        /// </summary>
        public void ChartUpdate(ref DateTime dt)
        {
            // Series exist only after ChangeTemplate, so appending earlier would hit null slots.
            if (!_mt_isInited)
                return;//图表没有初始化，不处理,防止死机

            SDKDef.xxxmeasureflags flags = _structMT.GMO.measureflags;
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_max))
            {
                _dataSeriesArray[0].Append(dt, _structMTR.GMR.max);
            }
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_min))
            {
                _dataSeriesArray[1].Append(dt, _structMTR.GMR.min);
            }
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_avg))
            {
                _dataSeriesArray[2].Append(dt, _structMTR.GMR.avg);
            }

            SDKDef.xxxresult[] lmrArray = _structMTR.LMRArray;
            for (int i = 0; i < _lmoCount; i ++)
            {
                flags = _structMT.LMOArray[i].measureflags;

                // Equals id * 3 because ChangeTemplate set id = i + 1. For example, i 0 uses slots
                // 3-5.
                int indexSeries = (i + 1) * 3;
                if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_max))
                {
                    _dataSeriesArray[indexSeries].Append(dt, lmrArray[i].max);
                }
                if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_min))
                {
                    _dataSeriesArray[indexSeries + 1].Append(dt, lmrArray[i].min);
                }
                if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_avg))
                {
                    _dataSeriesArray[indexSeries + 2].Append(dt, lmrArray[i].avg);
                }
            }
        }

        /// <summary>
        /// Adds ChartItem wrappers for the same flag-selected series that ChartUpdate feeds, global
        /// first and then regions in index order.
        /// </summary>
        public void ChartInitItems(IList<ChartItem> itemList)
        {
            SDKDef.xxxmeasureflags flags = _structMT.GMO.measureflags;
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_max))
            {
                itemList.Add(new ChartItem(_seriesArray[0]));
            }
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_min))
            {
                itemList.Add(new ChartItem(_seriesArray[1]));
            }
            if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_avg))
            {
                itemList.Add(new ChartItem(_seriesArray[2]));
            }

            for (int i = 0; i < _lmoCount; i ++)
            {
                flags = _structMT.LMOArray[i].measureflags;

                // Must match the slot formula in ChangeLMO_Chart and ChartUpdate, or the wrong
                // series would be listed.
                int indexSeries = (i + 1) * 3;
                if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_max))
                {
                    itemList.Add(new ChartItem(_seriesArray[indexSeries]));
                }
                if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_min))
                {
                    itemList.Add(new ChartItem(_seriesArray[indexSeries + 1]));
                }
                if (flags.HasFlag(SDKDef.xxxmeasureflags.plot_avg))
                {
                    itemList.Add(new ChartItem(_seriesArray[indexSeries + 2]));
                }
            }
        }

        /// <summary>
        /// Empties the points of every series created so far, including those beyond the current
        /// region count. The series objects themselves stay in place.
        /// </summary>
        public void ChartClear()
        {
            // Both arrays have the same length, so this bound also fits _dataSeriesArray; slots
            // never created are skipped.
            for (int i = 0; i < _seriesArray.Length; i ++)
            {
                XyDataSeries<DateTime, float> dataSeries = _dataSeriesArray[i];
                if (dataSeries != null)
                {
                    dataSeries.Clear();
                }
            }
        }

        #endregion
    }
}
