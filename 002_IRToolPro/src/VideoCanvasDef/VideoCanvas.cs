/*
 * Shows video frames and measurement results on a WPF canvas whose only visual child is one
 * DrawingVisual. BeginUpdate sizes the drawing helper and marks the canvas ready, and the frame
 * methods do nothing until that has happened. For each frame, UpdateData copies the frame's pixels
 * into a writable bitmap, redraws the image and the optional focus rectangle, updates the
 * measurement template, and can also push values to the chart and append a row to an open text
 * export. EndUpdate clears the drawing, the chart series, the chart items and any export.
 * Measure_LoadTemplate rebuilds the chart series from the template's items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.IO;

using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

using WpfSDK.SDKDef;
using IRToolPro.CoreDef;
using IRToolPro.ResourceDef;
using Abt.Controls.SciChart.Visuals;

namespace IRToolPro.VideoCanvasDef
{
    public class VideoCanvas : Canvas
    {
        /// <summary>
        /// Backs VisualChildrenCount and GetVisualChild; in design mode it stays empty, so nothing
        /// is drawn.
        /// </summary>
        internal readonly VisualCollection _visualList;
        internal readonly VideoCanvasD2D _D2D;
        private readonly DrawingVisual _dvMeasure;
        private readonly MeasureTemplate _mt;
        internal readonly ObservableCollection<ChartItem> _chartItemList;
        /// <summary>
        /// Set only by a successful BeginUpdate and cleared by EndUpdate; it gates every frame,
        /// template, chart and focus method.
        /// </summary>
        private bool _inited;
        private SciChartSurface _sciChart;
        /// <summary>
        /// While true, each chart update writes one row to _chartSW; _chartTime and _chartSaveCount
        /// track the last row and the number of rows written.
        /// </summary>
        private bool _chartIsSaving;
        private StreamWriter _chartSW;
        private DateTime _chartTime;
        private int _chartSaveCount;

        public bool FocusShow;
        /// <summary>
        /// Focus rectangle in output coordinates, set by FocusSetRect and drawn on each frame while
        /// FocusShow is true.
        /// </summary>
        private Rect _focusRect2;

        #region 初始化

        public VideoCanvas()
        {
            _visualList = new VisualCollection(this);

            // For Designer
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // Returns before the helper objects are created, so those readonly fields stay
                // null in the designer.
                return;
            }

            _D2D = new VideoCanvasD2D();
            _dvMeasure = new DrawingVisual();
            // The measure visual becomes the single child, so every frame is drawn into it.
            _visualList.Add(_dvMeasure);
            _mt = new MeasureTemplate(_D2D);
            _chartItemList = new ObservableCollection<ChartItem>();
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return _visualList.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualList[index];
        }

        /// <summary>
        /// 数据帧刷新前
        /// </summary>
        public int BeginUpdate(int tempWidth, int tempHeight, int videoWidth, int videoHeight, SciChartSurface sciChart)
        {
            // A negative result from ChangeSize is returned unchanged and _inited stays false, so
            // frame calls keep being ignored.
            int r = _D2D.ChangeSize(tempWidth, tempHeight, videoWidth, videoHeight);
            if (r < 0)
            {
                return r;
            }

            _inited = true;
            _sciChart = sciChart;
            // Clears the frame pointer so that no earlier buffer is referenced before the first
            // frame arrives.
            _D2D.PtrBfd = IntPtr.Zero;
            this.Width = _D2D.OutputWidth;
            this.Height = _D2D.OutputHeight;

            return r;
        }

        /// <summary>
        /// 数据帧刷新后
        /// </summary>
        public void EndUpdate()
        {
            if (!_inited)
            {
                return;
            }

            _inited = false;
            _D2D.PtrBfd = IntPtr.Zero;
            // Opening and at once closing the context empties the drawing, so the last frame
            // disappears from the canvas.
            _dvMeasure.RenderOpen().Close();
            _sciChart.RenderableSeries.Clear();
            _chartItemList.Clear();
            if (_chartIsSaving)
            {
                // An export still open is closed so that its file is flushed.
                ChartEndSave();
            }
        }

        public bool IsAlarmed
        {
            get
            {
                return _mt._isAlarmed;
            }
        }
        #endregion

        #region 数据帧刷新
        /// <summary>
        /// 刷新结构体
        /// </summary>
        public void UpdateData(ref DateTime dt, ref DataFrame dataFrame, bool updateChart)
        {
            if (!_inited)
            {
                return;
            }

            // 图像
            _D2D.PtrH264 = dataFrame.H264;
            _D2D.PtrBfd = dataFrame.Bmp;
            // Copies wbBufferSize bytes from the native frame buffer into the bitmap with the
            // helper's stride.
            _D2D.wbImage.WritePixels(_D2D.wbSrcRect, _D2D.PtrBfd, _D2D.wbBufferSize, _D2D.wbStride);

            // RenderOpen replaces the whole previous drawing, so the image and the focus rectangle
            // are redrawn on each frame.
            DrawingContext dc = _dvMeasure.RenderOpen();

            dc.DrawImage(_D2D.wbImage, _D2D.RectImage);

            // 对焦矩形
            if (FocusShow)
            {
                // Drawn after the image, so it appears on top in the same output coordinates.
                dc.DrawRectangle(null, WpfSDK.CanvasStatic.PenLimeGreenDash, _focusRect2);
            }

            dc.Close();

            // 刷新测量
            _mt.Update(ref dataFrame);
            if (updateChart)
            {
                // Chart changes are batched while suspended, and the surface redraws once the
                // suspender is disposed.
                var suspender = _sciChart.SuspendUpdates();
                _mt.ChartUpdate(ref dt);
                suspender.Dispose();

                // Export rows are written only on frames that update the chart, not on every
                // frame.
                if (_chartIsSaving)
                {
                    ChartSave(ref dt);
                }
            }
        }

        public void Measure_LoadTemplate(ref WpfSDK.SDKDef.MeasureTemplate mt)
        {
            if (!_inited)
            {
                return;
            }

            _mt.ChangeTemplate(ref mt);
            // Series are rebuilt from the new template, so the old chart items and their history
            // are dropped.
            // An open chart export is closed because its header no longer matches the new items.
            ChartEndSave();
            _sciChart.RenderableSeries.Clear();
            _chartItemList.Clear();

            // 建立图表上色
            _mt.ChartInitItems(_chartItemList);

            foreach (var chartItem in _chartItemList)
            {
                _sciChart.RenderableSeries.Add(chartItem._series);
            }
            // Colours are assigned only after the whole item list has been built.
            ChartItem.InitColors(_chartItemList);
        }

        public void Measure_ClearChart()
        {
            if (!_inited)
            {
                return;
            }

            // The chart is cleared under suspension, so it redraws once.
            var suspender = _sciChart.SuspendUpdates();
            _mt.ChartClear();
            suspender.Dispose();
        }

        public int ChartBeginSave(ref DateTime dt, string filename)
        {
            // Returns -1 when not ready, already exporting or without chart items; returns -2 when
            // creating the file or writing its header throws, after logging the error; returns 0
            // on success.
            if (!_inited || _chartIsSaving || _chartItemList.Count <= 0)
            {
                return -1;
            }

            int r = -2;
            try
            {
                _chartSW = File.CreateText(filename);

                string s = "Time";
                foreach (var item in _chartItemList)
                {
                    // The header is "Time" followed by ",\t" and each item name, e.g. items A and
                    // B give "Time,\tA,\tB".
                    s += String.Format(",\t{0}", item.Name);
                }
                _chartSW.WriteLine(s);

                _chartTime = dt;
                _chartSaveCount = 0;
                _chartIsSaving = true;
                r = 0;
            }
            catch (Exception e)
            {
                LogUtil.Error(e.Message);
            }

            return r;
        }

        private void ChartSave(ref DateTime dt)
        {
            // Each row holds the timestamp to milliseconds and then each item's Current value with
            // one decimal, in the header's column order.
            string s = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
            foreach (var item in _chartItemList)
            {
                s += String.Format(",\t{0:F1}", item.Current);
            }
            _chartSW.WriteLine(s);

            _chartTime = dt;
            _chartSaveCount++;
        }

        public void ChartEndSave()
        {
            if (!_chartIsSaving)
            {
                return;
            }
            // Closing flushes the remaining rows; the writer is not reused after this.
            _chartSW.Close();
            _chartIsSaving = false;
        }

        public void FocusSetRect(ref WpfSDK.SDKDef.xxxfocusrect focusRect)
        {
            // Empty or inverted ranges are ignored, and the previous rectangle is kept.
            if (!_inited || focusRect.xmax <= focusRect.xmin || focusRect.ymax <= focusRect.ymin)
            {
                return;
            }

            _focusRect2.X = focusRect.xmin * _D2D.ScaleX;
            // Bounds are inclusive: xmin 10 and xmax 19 cover 10 pixels, so with ScaleX 2 this
            // gives X 20 and Width 20.
            _focusRect2.Width = (focusRect.xmax - focusRect.xmin + 1) * _D2D.ScaleX;
            _focusRect2.Y = focusRect.ymin * _D2D.ScaleY;
            _focusRect2.Height = (focusRect.ymax - focusRect.ymin + 1) * _D2D.ScaleY;
        }

        #endregion
    }
}
