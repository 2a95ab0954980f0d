/*
 * Holds the display geometry for a video frame and builds time charts from a measurement template.
 * VideoCanvasD2D makes the output the same size as the video and works out the scale from
 * temperature data to video pixels. MeasureTemplate keeps its own copy of the template:
 * ChangeTemplate creates or renames a series for each plotted statistic, Update reads a frame's
 * results and sets the alarm state, and ChartUpdate appends those results to the series.
 * ChangeTemplate must run first, since Update and ChartUpdate return early until it has.
 */
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using IRToolPro.CoreDef;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Controls;

using Rect = System.Windows.Rect;
using Visibility = System.Windows.Visibility;
using IRToolPro.ResourceDef;
using WpfSDK.SDKDef;
using WpfSDK;
using Abt.Controls.SciChart.Visuals;

namespace IRToolPro.VideoCanvasDef
{
    /// <summary>
    /// 源、视频、覆盖图、结果、色条、滤镜
    /// </summary>
    public class VideoCanvasD2D
    {
        /// <summary>
        /// Accepted range of video pixel counts for ChangeSize, from 160x120 (19,200) up to
        /// 6,000,000.
        /// </summary>
        public const int Const_PixelsMin = 160 * 120;
        public const int Const_PixelsMax = 6000000;
        public const int Const_CoverImageSizeMax = 24000000;

        public int TempWidth, TempHeight;
        public int VideoWidth, VideoHeight;
        public int OutputWidth, OutputHeight;

        public Rect RectImage;

        public WriteableBitmap wbImage;
        public Int32Rect wbSrcRect;
        public int wbBufferSize;
        public int wbStride;

        public double ScaleX, ScaleY;

        private RenderTargetBitmap _rtbCover;
        public RenderTargetBitmap rtbCover
        {
            get { return _rtbCover; }
        }

        public IntPtr PtrH264;
        public IntPtr PtrBfd;

        /// <summary>
        /// The output is the same size as the video, with the image drawn unscaled at the origin.
        /// </summary>
        private void _layout(int videoWidth, int videoHeight)
        {
            this.VideoWidth = videoWidth;
            this.VideoHeight = videoHeight;

            this.OutputWidth = videoWidth;
            this.OutputHeight = videoHeight;

            this.RectImage.X = 0;
            this.RectImage.Y = 0;
            this.RectImage.Width = videoWidth;
            this.RectImage.Height = videoHeight;


        }

        public VideoCanvasD2D()
        {
        }

        /// <summary>
        /// Returns 0 at once when the video size is unchanged, leaving the temperature size and
        /// scales as they were. Returns -1, before any field is changed, for a pixel count outside
        /// the limits. Example: 640x480 video over 160x120 data gives 307,200 pixels, a
        /// 1,228,800-byte Bgr32 buffer with stride 2560, and ScaleX = ScaleY = 4.0.
        /// </summary>
        public int ChangeSize(int tempWidth, int tempHeight, int videoWidth, int videoHeight)
        {
            if (VideoWidth == videoWidth && VideoHeight == videoHeight)
            {
                return 0;//not changed
            }

            int p = videoWidth * videoHeight;
            if (p < Const_PixelsMin || p > Const_PixelsMax)
            {
                return -1;//error
            }

            _layout(videoWidth, videoHeight);

            wbImage = new WriteableBitmap(VideoWidth, VideoHeight, 96, 96, PixelFormats.Bgr32, null);
            wbSrcRect = new Int32Rect(0, 0, VideoWidth, VideoHeight);
            wbBufferSize = VideoWidth * VideoHeight * 4;
            wbStride = VideoWidth * 4;

            _rtbCover = new RenderTargetBitmap(OutputWidth, OutputHeight, 96, 96, PixelFormats.Pbgra32);

            TempWidth = tempWidth;
            TempHeight = tempHeight;
            // Assigning to the double before dividing keeps the fraction that integer division
            // would drop.
            ScaleX = videoWidth;
            ScaleX /= tempWidth;
            ScaleY = videoHeight;
            ScaleY /= tempHeight;

            return 0;
        }
    }

    /// <summary>
    /// 测温线，测温块
    /// 为每个测温点创建一个XyDataSeries
    /// </summary>
    public class MeasureTemplate : IDisposable
    {
        private readonly VideoCanvasD2D _canvasD2D;

        private WpfSDK.SDKDef.MeasureTemplate _structMT;
        private MeasureTemplateResult _structMTR;

        //每个测温点最多有3个图表项，因此图表数组的大小为GMO数+LMO数*3
        private const int MaxMeasureObjectCount = 1 + 16;//GMO+LMO[16]
        private int _shieldCount;//遮挡区数
        private int _lmoCount;
        /// <summary>
        /// Slot layout: slots 0 to 2 hold the global max, min and avg; the local object with id k
        /// (1 to 16) uses 3k, 3k+1 and 3k+2, so 17 objects need 51 slots.
        /// </summary>
        private readonly FastLineRenderableSeries[] _seriesArray;//各个图表项
        private readonly XyDataSeries<DateTime, float>[] _dataSeriesArray;//各个图表项绑定的数据！！！

        private bool _mt_isInited;
        public bool _isAlarmed;

        public MeasureTemplate(VideoCanvasD2D canvasConfig)
        {
            _structMT = WpfSDK.SDKDef.MeasureTemplate.Create();
            _structMTR = MeasureTemplateResult.Create();

            this._canvasD2D = canvasConfig;
            this._seriesArray = new FastLineRenderableSeries[MaxMeasureObjectCount * 3];//Avg,Max,Min
            this._dataSeriesArray = new XyDataSeries<DateTime, float>[MaxMeasureObjectCount * 3];
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Resets the size, flags and counters in the local copy. Until ChangeTemplate runs again,
        /// Update and ChartUpdate see no local objects.
        /// </summary>
        public void InitTemplate(int dataWidth, int dataHeight)
        {
            _structMT.Head.Width = (ushort)dataWidth;
            _structMT.Head.Height = (ushort)dataHeight;
            _structMT.Head.ShieldFlags = 0;
            _structMT.Head.LMOFlags = 0;
            _lmoCount = 0;
            _shieldCount = 0;
        }

        /// <summary>
        /// For each plot flag that is set, creates the global series on first use with a 400-point
        /// FIFO, so only the latest points are kept. A series that already exists is reused and
        /// only renamed, and slots whose flags are clear are left untouched.
        /// </summary>
        private void ChangeGMO_Chart(ref xxxmeasure mo)
        {
            xxxmeasureflags flags = mo.measureflags;
            FastLineRenderableSeries series = null;
            XyDataSeries<DateTime, float> ds = null;

            if (flags.HasFlag(xxxmeasureflags.plot_max))
            {
                series = _seriesArray[0];
                if (series == null)
                {
                    series = new FastLineRenderableSeries();
                    ds = new XyDataSeries<DateTime, float>()
                    {
                        FifoCapacity = 400,
                    };
                    series.DataSeries = ds;
                    this._seriesArray[0] = series;
                    this._dataSeriesArray[0] = ds;
                }
                series.DataSeries.SeriesName = string.Format("GMax");
            }

            if (flags.HasFlag(xxxmeasureflags.plot_min))
            {
                series = _seriesArray[1];
                if (series == null)
                {
                    series = new FastLineRenderableSeries();
                    ds = new XyDataSeries<DateTime, float>()
                    {
                        FifoCapacity = 400,
                    };
                    series.DataSeries = ds;
                    this._seriesArray[1] = series;
                    this._dataSeriesArray[1] = ds;
                }
                series.DataSeries.SeriesName = string.Format("GMin");
            }

            if (flags.HasFlag(xxxmeasureflags.plot_avg))
            {
                series = _seriesArray[2];
                if (series == null)
                {
                    series = new FastLineRenderableSeries();
                    ds = new XyDataSeries<DateTime, float>()
                    {
                        FifoCapacity = 400,
                    };
                    series.DataSeries = ds;
                    this._seriesArray[2] = series;
                    this._dataSeriesArray[2] = ds;
                }
                series.DataSeries.SeriesName = string.Format("GAvg");
            }
        }

        /// <summary>
        /// Does the same as ChangeGMO_Chart for one local object, placing its series by id. Ids
        /// start at 1, so id 1 fills slots 3, 4 and 5.
        /// </summary>
        private void ChangeLMO_Chart(ref xxxmeasure mo)
        {
            int index = mo.id;
            xxxmeasureflags flags = mo.measureflags;
            FastLineRenderableSeries series = null;
            XyDataSeries<DateTime, float> ds = null;

            if (flags.HasFlag(xxxmeasureflags.plot_max))
            {
                int series_i = index * 3;//Max
                series = _seriesArray[series_i];
                if (series == null)
                {
                    series = new FastLineRenderableSeries();
                    ds = new XyDataSeries<DateTime, float>()
                    {
                        FifoCapacity = 400,
                    };
                    series.DataSeries = ds;
                    this._seriesArray[series_i] = series;
                    this._dataSeriesArray[series_i] = ds;
                }
                series.DataSeries.SeriesName = string.Format("M{0}_Max", index);
            }

            if (flags.HasFlag(xxxmeasureflags.plot_min))
            {
                int series_i = index * 3 + 1;//Min
                series = _seriesArray[series_i];
                if (series == null)
                {
                    series = new FastLineRenderableSeries();
                    ds = new XyDataSeries<DateTime, float>()
                    {
                        FifoCapacity = 400,
                    };
                    series.DataSeries = ds;
                    this._seriesArray[series_i] = series;
                    this._dataSeriesArray[series_i] = ds;
                }
                series.DataSeries.SeriesName = string.Format("M{0}_Min", index);
            }

            if (flags.HasFlag(xxxmeasureflags.plot_avg))
            {
                int series_i = index * 3 + 2;//Avg
                series = _seriesArray[series_i];
                if (series == null)
                {
                    series = new FastLineRenderableSeries();
                    ds = new XyDataSeries<DateTime, float>()
                    {
                        FifoCapacity = 400,
                    };
                    series.DataSeries = ds;
                    this._seriesArray[series_i] = series;
                    this._dataSeriesArray[series_i] = ds;
                }
                series.DataSeries.SeriesName = string.Format("M{0}_Avg", index);
            }
        }

        /// <summary>
        /// Copies the template, then rebuilds the series for the global object and for each local
        /// object. The loop stops at the first clear bit of LMOFlags, so only an unbroken run of
        /// set bits from bit 0 counts: mask 0b1011 gives 2 local objects. Each counted object gets
        /// id i+1, which ChangeLMO_Chart uses to pick its slots.
        /// </summary>
        public void ChangeTemplate(ref WpfSDK.SDKDef.MeasureTemplate mt)
        {
            this._mt_isInited = true;

            _structMT.Copy(ref mt);

            //重新制作图表项！！！
            ChangeGMO_Chart(ref _structMT.GMO);

            int mask = _structMT.Head.LMOFlags;
            int i = 0;
            for (; i < 16; i++)
            {
                if ((mask & (1 << i)) == 0)
                {
                    break;
                }

                _structMT.LMOArray[i].id = (byte)(i + 1);
                ChangeLMO_Chart(ref _structMT.LMOArray[i]);
            }
            _lmoCount = i;
        }

        /// <summary>
        /// Reads the result block from 16 bytes past dataFrame.H264. The frame counts as alarmed
        /// when the global result, or any of the first _lmoCount local results, has a nonzero
        /// alarmLevel.
        /// </summary>
        public void Update(ref DataFrame dataFrame)
        {
            if (_mt_isInited == false)
            {
                return;
            }

            //指针移动16个字节！
            this._structMTR = (MeasureTemplateResult)Marshal.PtrToStructure(
                dataFrame.H264 + 16, typeof(MeasureTemplateResult));

            _isAlarmed = _structMTR.GMR.alarmLevel != 0;
            xxxresult[] lmrArray = _structMTR.LMRArray;
            for (int i = 0; i < _lmoCount; i++)
            {
                if (lmrArray[i].alarmLevel != 0)
                {
                    _isAlarmed = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Appends the latest results at time dt to each series whose plot flag is set. j steps
        /// through slots 3, 6, 9 in step with local object i, matching the id-based slots set up by
        /// ChangeLMO_Chart.
        /// </summary>
        public void ChartUpdate(ref DateTime dt)
        {
            if (_mt_isInited == false)
            {
                return;
            }

            xxxmeasureflags flags = _structMT.GMO.measureflags;
            if (flags.HasFlag(xxxmeasureflags.plot_max))
            {
                _dataSeriesArray[0].Append(dt, _structMTR.GMR.max);
            }
            if (flags.HasFlag(xxxmeasureflags.plot_min))
            {
                _dataSeriesArray[1].Append(dt, _structMTR.GMR.min);
            }
            if (flags.HasFlag(xxxmeasureflags.plot_avg))
            {
                _dataSeriesArray[2].Append(dt, _structMTR.GMR.avg);
            }

            xxxresult[] lmrArray = _structMTR.LMRArray;
            for (int i = 0, j = 3; i < _lmoCount; i++, j += 3)
            {
                flags = _structMT.LMOArray[i].measureflags;

                if (flags.HasFlag(xxxmeasureflags.plot_max))
                {
                    _dataSeriesArray[j].Append(dt, lmrArray[i].max);
                }
                if (flags.HasFlag(xxxmeasureflags.plot_min))
                {
                    _dataSeriesArray[j + 1].Append(dt, lmrArray[i].min);
                }
                if (flags.HasFlag(xxxmeasureflags.plot_avg))
                {
                    _dataSeriesArray[j + 2].Append(dt, lmrArray[i].avg);
                }
            }
        }

        /// <summary>
        /// Adds items in a fixed order: global max, min and avg, then each local object's max, min
        /// and avg. Callers see the list in this order.
        /// </summary>
        public void ChartInitItems(IList<ChartItem> itemList)
        {
            xxxmeasureflags flags = _structMT.GMO.measureflags;
            if (flags.HasFlag(xxxmeasureflags.plot_max))
            {
                itemList.Add(new ChartItem(_seriesArray[0]));
            }
            if (flags.HasFlag(xxxmeasureflags.plot_min))
            {
                itemList.Add(new ChartItem(_seriesArray[1]));
            }
            if (flags.HasFlag(xxxmeasureflags.plot_avg))
            {
                itemList.Add(new ChartItem(_seriesArray[2]));
            }

            for (int i = 0, j = 3; i < _lmoCount; i++, j += 3)
            {
                flags = _structMT.LMOArray[i].measureflags;

                if (flags.HasFlag(xxxmeasureflags.plot_max))
                {
                    itemList.Add(new ChartItem(_seriesArray[j]));
                }
                if (flags.HasFlag(xxxmeasureflags.plot_min))
                {
                    itemList.Add(new ChartItem(_seriesArray[j + 1]));
                }
                if (flags.HasFlag(xxxmeasureflags.plot_avg))
                {
                    itemList.Add(new ChartItem(_seriesArray[j + 2]));
                }
            }
        }

        /// <summary>
        /// Empties every series created so far, including any the current template no longer plots;
        /// slots that were never filled are skipped.
        /// </summary>
        public void ChartClear()
        {
            for (int i = 0; i < MaxMeasureObjectCount * 3; i++)
            {
                XyDataSeries<DateTime, float> ds = this._dataSeriesArray[i];
                ds?.Clear();
            }
        }
    }
}
