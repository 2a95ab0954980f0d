/*
 * Draws the whole-frame measurement layer ("Global"). For each IR frame, UpdateIR fetches the
 * result into _mr and copies the frame buffer into the IR bitmap. It then redraws one retained
 * visual with the image, the palette strip, centred min and max readouts and, when the track flags
 * are set, marks at the max and min positions. UpdateVIS redraws the visible image into a second
 * visual, and ClearData blanks both. The constructor adds both visuals to the canvas's visual
 * list. Every editable property reads and writes the shared _mo settings, and CTD registers
 * localized property-grid categories, order and text for them.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WpfSDK.SDKDef;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using static MVVM.XTypeDescriptor;
using static WpfSDK.SDKDef.QuarerenAlg;

namespace WpfSDK.WardenCanvasDef
{
    /// <summary>
    /// Not a visual itself: it owns one DrawingVisual per image and redraws them on request.
    /// </summary>
    internal class MainItem : INotifyPropertyChanged
    {
        #region ctd

        /// <summary>
        /// Builds the attribute table handed to SetCTD. names[0..2] become three category headers
        /// ordered 0, 1 and 2, and every later name becomes a property entry in one of them.
        /// Indices are positional, so adding a name means shifting the loop bounds. The loops must
        /// cover indices 3..11 exactly once, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static void CTD()
        {
            Type type = typeof(MainItem);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();

            string[] names =
            {
                "Basic",
                "MeasureFlags",
                "Alarm",

                "MeasureType",

                "TrackMax",
                "TrackMin",
                "PlotMax",
                "PlotAvg",
                "PlotMin",

                "AlarmType",
                "AlarmTemp0",
                "AlarmTemp1"
            };

            string[] displayNames = new string[names.Length];
            // The loops below rely on displayNames[i] being the localized text for names[i].
            LanguageManager.GetValues(names, displayNames);

            List<Attribute> typeList = new List<Attribute>();

            // Category headers Basic, MeasureFlags and Alarm, each with its index as display
            // order.
            for (int i = 0; i <= 2; i++)
            {
                typeList.Add(new CategoryOrderAttribute(displayNames[i], i));
            }

            // Only MeasureType (index 3) goes into the first category.
            for (int i = 3; i <= 3; i++)
            {
                string name = names[i];
                string displayName = displayNames[i];
                // The description key is the property name with "XXX" appended; for example
                // "MeasureType" is looked up as "MeasureTypeXXX".
                string description = LanguageManager.GetValue(name + "XXX");
                // PropertyOrder reuses the index into names, so properties sort within a category
                // in the order listed above.
                dict.Add(name, new List<Attribute>
                {
                    new CategoryAttribute(displayNames[0]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }

            // Indices 4..8, TrackMax through PlotMin, go under the second header.
            for (int i = 4; i <= 8; i++)
            {
                string name = names[i];
                string displayName = displayNames[i];
                string description = LanguageManager.GetValue(name + "XXX");
                dict.Add(name, new List<Attribute>
                {
                    new CategoryAttribute(displayNames[1]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }

            // Indices 9..11, the alarm type and both alarm temperatures, go under the third
            // header.
            for (int i = 9; i <= 11; i++)
            {
                string name = names[i];
                string displayName = displayNames[i];
                string description = LanguageManager.GetValue(name + "XXX");
                dict.Add(name, new List<Attribute>
                {
                    new CategoryAttribute(displayNames[2]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }
            // The dictionary keys are property names of this class and are registered against
            // typeof(MainItem).
            SetCTD(type, dict, typeList.ToArray());
        }

        #endregion ctd
        // 属性通知
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private readonly WardenCanvas _canvas;

        // 当前的D2D对象
        private readonly WardenCanvasD2D _canvasD2D;

        // IR的DrawingVisual对象
        private readonly DrawingVisual _dvIR;

        // VIS的DrawingVisual对象
        private readonly DrawingVisual _dvVIS;

        /// <summary>
        /// _mo holds the settings that every property below reads and writes; _mr receives the
        /// result that UpdateIR fetches at the start of each frame.
        /// </summary>
        internal xxxmeasure _mo;
        internal xxxresult _mr;

        /// <summary>
        /// Scratch values reused on every frame for text positions and converted track points, so
        /// no new structs are made per frame.
        /// </summary>
        private Rect _tmpRect;
        private Point _tmpPoint;
        /// <summary>
        /// Kept as fields because each text is drawn twice: in its readout box and beside its track
        /// mark.
        /// </summary>
        private FormattedText _ftMin;
        private FormattedText _ftMax;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainItem(WardenCanvas canvas)
        {
            _canvas = canvas;
            _canvasD2D = canvas._D2D;
            _dvIR = new DrawingVisual();
            _dvVIS = new DrawingVisual();
            // The VIS visual is added to the list before the IR visual.
            canvas._visualList.Add(_dvVIS);
            canvas._visualList.Add(_dvIR);

            // By default both the maximum and the minimum are tracked.
            _mo = xxxmeasure.Create();
            _mo.measureflags = xxxmeasureflags.track_max | xxxmeasureflags.track_min;
        }

        public string MeasureType
        {
            // Fixed label; this item always stands for the global measurement.
            get { return "Global"; }
        }

        public bool TrackMax
        {
            get => _mo.measureflags.HasFlag(xxxmeasureflags.track_max);
            set
            {
                // Returns early when the flag already matches, so PropertyChanged fires only on a
                // real change; TrackMin below works the same way.
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max) == value) return;
                if (value)
                    _mo.measureflags |= xxxmeasureflags.track_max;
                else
                    _mo.measureflags &= (xxxmeasureflags)0b_1111_1110;
                OnPropertyChanged(nameof(TrackMax));
            }
        }

        public bool TrackMin
        {
            get => _mo.measureflags.HasFlag(xxxmeasureflags.track_min);
            set
            {
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_min) == value) return;
                if (value)
                    _mo.measureflags |= xxxmeasureflags.track_min;
                else
                    _mo.measureflags &= (xxxmeasureflags)0b_1111_1101;
                OnPropertyChanged(nameof(TrackMin));
            }
        }

        public bool PlotMax
        {
            get => _mo.measureflags.HasFlag(xxxmeasureflags.plot_max);
            set
            {
                // Unlike the track setters, the plot setters have no early return, so every
                // assignment raises PropertyChanged even when the flag does not change.
                if (value)
                    _mo.measureflags |= xxxmeasureflags.plot_max;
                else
                    _mo.measureflags &= (xxxmeasureflags)0b_1111_0111;
                OnPropertyChanged(nameof(PlotMax));
            }
        }

        public bool PlotMin
        {
            get => _mo.measureflags.HasFlag(xxxmeasureflags.plot_min);
            set
            {
                if (value)
                    _mo.measureflags |= xxxmeasureflags.plot_min;
                else
                    _mo.measureflags &= (xxxmeasureflags)0b_1110_1111;
                OnPropertyChanged(nameof(PlotMin));
            }
        }

        public bool PlotAvg
        {
            get => _mo.measureflags.HasFlag(xxxmeasureflags.plot_avg);
            set
            {
                if (value)
                    _mo.measureflags |= xxxmeasureflags.plot_avg;
                else
                    _mo.measureflags &= (xxxmeasureflags)0b_1101_1111;
                OnPropertyChanged(nameof(PlotAvg));
            }
        }

        public xxxalarmtype AlarmType
        {
            get => _mo.alarmtype;
            set
            {
                // PropertyChanged is raised only when the alarm type actually changes.
                if (value != _mo.alarmtype)
                {
                    _mo.alarmtype = value;
                    OnPropertyChanged(nameof(AlarmType));
                }
            }
        }

        public float AlarmTemp0
        {
            get => _mo.alarmdata[0];
            set
            {
                // Written straight into alarmdata[0] with no range check, and PropertyChanged
                // fires on every assignment; AlarmTemp1 does the same with alarmdata[1].
                _mo.alarmdata[0] = value;
                OnPropertyChanged(nameof(AlarmTemp0));
            }
        }

        public float AlarmTemp1
        {
            get => _mo.alarmdata[1];
            set
            {
                _mo.alarmdata[1] = value;
                OnPropertyChanged(nameof(AlarmTemp1));
            }
        }

        /// <summary>
        /// Runs once per IR frame. The result is fetched first because the readouts and track marks
        /// below read _mr. RenderOpen replaces the whole previous content of _dvIR, so every
        /// element is drawn again each time.
        /// </summary>
        public void UpdateIR()
        {
            // 获取结果
            mtGetResult_GMO(_canvasD2D.irPtrDfh, _canvasD2D.irPtrDfd, ref _mr);
            // 更新Image
            _canvasD2D.irImage.WritePixels(_canvasD2D.irImageSrcRect, _canvasD2D.irPtrBfd, _canvasD2D.irImageBufferSize, _canvasD2D.irImageStride);
            // 开始绘图过程
            DrawingContext dc = _dvIR.RenderOpen();
            // The frame image is drawn first, so the palette, readouts and marks paint over it.
            dc.DrawImage(_canvasD2D.irImage, _canvasD2D.irRect);
            // 绘制调色板
            dc.DrawImage(_canvasD2D.irPalette.wb, _canvasD2D.irRectPalette);
            // Black border around the palette strip.
            dc.DrawRectangle(null, CanvasStatic.PenBlack, _canvasD2D.irRectPalette);
            // 绘制最大最小值
            _ftMin = new FormattedText(_mr.min.ToString("F1"), System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize2, CanvasStatic.BrushTextFg);
            _ftMax = new FormattedText(_mr.max.ToString("F1"), System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize2, CanvasStatic.BrushTextFg);

            // Centres the text in irRectMin. With X = 10, Width = 60 and a text width of 30, the
            // text starts at 10 + (60 - 30) / 2 = 25; Y is centred the same way.
            _tmpRect.X = _canvasD2D.irRectMin.X + (_canvasD2D.irRectMin.Width - _ftMin.Width) / 2;
            _tmpRect.Y = _canvasD2D.irRectMin.Y + (_canvasD2D.irRectMin.Height - _ftMin.Height) / 2;
            // The background box goes down before the text so the text sits on it.
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _canvasD2D.irRectMin);
            dc.DrawText(_ftMin, _tmpRect.Location);

            _tmpRect.X = _canvasD2D.irRectMax.X + (_canvasD2D.irRectMax.Width - _ftMax.Width) / 2;
            _tmpRect.Y = _canvasD2D.irRectMax.Y + (_canvasD2D.irRectMax.Height - _ftMax.Height) / 2;
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _canvasD2D.irRectMax);
            dc.DrawText(_ftMax, _tmpRect.Location);
            // 绘制追踪标记
            if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max))
            {
                // T2D fills _tmpPoint from the result's max pixel, and the red mark and the max
                // text are placed at that point.
                _canvasD2D.T2D(_mr.maxX, _mr.maxY, ref _tmpPoint);
                _canvasD2D.DrawTrack(dc, _tmpPoint, CanvasStatic.PenRed);
                _canvasD2D.DrawTrackText(dc, _ftMax, ref _tmpPoint, ref _canvasD2D.irRect);
            }

            if (_mo.measureflags.HasFlag(xxxmeasureflags.track_min))
            {
                // The min mark uses the blue pen and the min text, placed through the same
                // conversion.
                _canvasD2D.T2D(_mr.minX, _mr.minY, ref _tmpPoint);
                _canvasD2D.DrawTrack(dc, _tmpPoint, CanvasStatic.PenBlue);
                _canvasD2D.DrawTrackText(dc, _ftMin, ref _tmpPoint, ref _canvasD2D.irRect);
            }
            // Close commits the new drawing to _dvIR.
            dc.Close();
        }

        /// <summary>
        /// Redraws the visible-light layer from its buffer. It neither reads nor fetches _mr, so it
        /// runs independently of UpdateIR.
        /// </summary>
        public void UpdateVIS()
        {
            // 更新Image
            _canvasD2D.visImage.WritePixels(_canvasD2D.visImageSrcRect, _canvasD2D.visPtrBfd, _canvasD2D.visImageBufferSize, _canvasD2D.visImageStride);

            // 开始绘图过程
            DrawingContext dc = _dvVIS.RenderOpen();
            dc.DrawImage(_canvasD2D.visImage, _canvasD2D.visRect);
            dc.Close();
        }

        /// <summary>
        /// Opening and immediately closing each context replaces that visual's content with
        /// nothing, which blanks both layers.
        /// </summary>
        public void ClearData()
        {
            DrawingContext dc = _dvIR.RenderOpen();
            dc.Close();
            dc = _dvVIS.RenderOpen();
            dc.Close();
        }
    }
}
