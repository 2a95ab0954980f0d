/*
 * Shows the whole-frame temperature measurement: the thermal image, its palette bar, the frame's
 * minimum and maximum temperature printed in fixed boxes, and optional hottest and coldest point
 * markers. The item draws the image and palette into itself and the texts and markers into a
 * second visual, _dvMeasure, which it adds to the canvas right after itself. ChangeGMO loads
 * measurement settings into _mo and forces them to span the full data area. UpdateData(GMO) then
 * asks QuarerenAlg for results into _mr and redraws the texts and markers. The property setters
 * and CTD expose _mo's flags and alarm fields to a localized property grid.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using WpfSDK.SDKDef;

namespace WpfSDK.TempCanvasDef
{
    /// <summary>
    /// Two visuals: this one holds the image and palette, and _dvMeasure holds the min/max texts
    /// and tracker markers, so each part can be redrawn without the other.
    /// </summary>
    internal class MainItem : DrawingVisual, INotifyPropertyChanged
    {
        /// <summary>
        /// Owning canvas; its _visualList receives both visuals in the constructor.
        /// </summary>
        private TempCanvas _canvas = null;
        private TempCanvasD2D _canvasD2D = null;

        /// <summary>
        /// Measurement settings passed by ref to QuarerenAlg.mtGetResult; _mr receives its results
        /// and is read only after a GMO update.
        /// </summary>
        internal xxxmeasure _mo;
        internal xxxresult _mr;
        private DrawingVisual _dvMeasure = null;

        /// <summary>
        /// Rebuilt on every GMO update from _mr.min and _mr.max with one decimal.
        /// </summary>
        private FormattedText _ftMin = null;
        private FormattedText _ftMax = null;

        /// <summary>
        /// Scratch values reused on each redraw; _textRect holds only the computed text origin.
        /// </summary>
        private Rect _textRect = new Rect();
        private Point _trackerPoint = new Point();


        /// <summary>
        /// Registers localized category, order, display name and description attributes for
        /// MainItem's properties with XTypeDescriptor, so this must run before the property grid
        /// reads the type.
        /// </summary>
        public static void CTD()
        {
            Type type = typeof(MainItem);

            var dic = new Dictionary<string, Attribute[]>();
            string[] categorys = { "Basic", "MeasureFlags", "Alarm", "MeasureType", "TrackMax", "TrackMin", "PlotMax", "PlotAvg", "PlotMin", "AlarmType", "AlarmTemp0", "AlarmTemp1" };
            string[] strings = new string[categorys.Length];
            // strings[i] is then used as the localized text for categorys[i].
            LanguageManager.GetValues(categorys, strings);

            var categoryOrderAttributes = new List<Attribute>();
            // Entries 0 to 2 are the category names, ordered Basic, MeasureFlags, Alarm.
            for (int i = 0; i <= 2; i++)
            {
                categoryOrderAttributes.Add(new CategoryOrderAttribute(strings[i], i));
            }

            // MeasureType goes in Basic; PropertyOrder uses the array index, so grid order follows
            // the array.
            for (int i = 3; i <= 3; i++)
            {
                var propertyName = categorys[i];
                var propertyDisplayName = strings[i];
                // If the language lookup returns its key unchanged, no translation exists and the
                // description is left blank.
                var propertyDescription = LanguageManager.GetValue(propertyName + "XXX");
                if (propertyDescription == propertyName + "XXX") propertyDescription = "";
                dic.Add(propertyName, (new List<Attribute>{
                new CategoryAttribute(strings[0]),
                new PropertyOrderAttribute(i),
                new DisplayNameAttribute(propertyDisplayName),
                new DescriptionAttribute(propertyDescription)
                    }).ToArray());
            }

            // TrackMax to PlotMin go under MeasureFlags.
            for (int i = 4; i <= 8; i++)
            {
                var propertyName = categorys[i];
                var propertyDisplayName = strings[i];
                var propertyDescription = LanguageManager.GetValue(propertyName + "XXX");
                if (propertyDescription == propertyName + "XXX") propertyDescription = "";
                dic.Add(propertyName, (new List<Attribute>{
                new CategoryAttribute(strings[1]),
                new PropertyOrderAttribute(i),
                new DisplayNameAttribute(propertyDisplayName),
                new DescriptionAttribute(propertyDescription)
                    }).ToArray());
            }

            // AlarmType, AlarmTemp0 and AlarmTemp1 go under Alarm.
            for (int i = 9; i <= 11; i++)
            {
                var propertyName = categorys[i];
                var propertyDisplayName = strings[i];
                var propertyDescription = LanguageManager.GetValue(propertyName + "XXX");
                if (propertyDescription == propertyName + "XXX") propertyDescription = "";
                dic.Add(propertyName, (new List<Attribute>{
                new CategoryAttribute(strings[2]),
                new PropertyOrderAttribute(i),
                new DisplayNameAttribute(propertyDisplayName),
                new DescriptionAttribute(propertyDescription)
                    }).ToArray());
            }

            XTypeDescriptor.SetCTD(type, dic, categoryOrderAttributes.ToArray());
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public string MeasureType
        {
            // Fixed text, with no setter, so it cannot be edited.
            get { return "Global"; }
        }

        [LocalizeAttribute("TrackMax")]
        public bool TrackMax
        {
            get { return _mo.measureflags.HasFlag(xxxmeasureflags.track_max); }
            set
            {
                // Returns early when unchanged, so no notification or recalculation happens.
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max) == value) return;
                if (value) _mo.measureflags |= xxxmeasureflags.track_max;
                else _mo.measureflags &= ~xxxmeasureflags.track_max;
                OnPropertyChanged("TrackMax");

                // Recomputes results and redraws _dvMeasure, which is where the max marker is
                // drawn or removed.
                UpdateData(TempCanvasDataFlags.GMO);
            }
        }

        [LocalizeAttribute("TrackMin")]
        public bool TrackMin
        {
            get { return _mo.measureflags.HasFlag(xxxmeasureflags.track_min); }
            set
            {
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_min) == value) return;
                if (value) _mo.measureflags |= xxxmeasureflags.track_min;
                else _mo.measureflags &= ~xxxmeasureflags.track_min;
                OnPropertyChanged("TrackMin");

                UpdateData(TempCanvasDataFlags.GMO);
            }
        }

        [LocalizeAttribute("PlotMax")]
        public bool PlotMax
        {
            get { return _mo.measureflags.HasFlag(xxxmeasureflags.plot_max); }
            set
            {
                // Only the flag in _mo changes; nothing is redrawn here.
                if (value) _mo.measureflags |= xxxmeasureflags.plot_max;
                else _mo.measureflags &= ~xxxmeasureflags.plot_max;
                OnPropertyChanged("PlotMax");
            }
        }

        [LocalizeAttribute("PlotAvg")]
        public bool PlotAvg
        {
            get { return _mo.measureflags.HasFlag(xxxmeasureflags.plot_avg); }
            set
            {
                if (value) _mo.measureflags |= xxxmeasureflags.plot_avg;
                else _mo.measureflags &= ~xxxmeasureflags.plot_avg;
                OnPropertyChanged("PlotAvg");
            }
        }

        [LocalizeAttribute("PlotMin")]
        public bool PlotMin
        {
            get { return _mo.measureflags.HasFlag(xxxmeasureflags.plot_min); }
            set
            {
                if (value) _mo.measureflags |= xxxmeasureflags.plot_min;
                else _mo.measureflags &= ~xxxmeasureflags.plot_min;
                OnPropertyChanged("PlotMin");
            }
        }


        [LocalizeAttribute("AlarmType")]
        public xxxalarmtype AlarmType
        {
            // Alarm fields are only stored and announced; nothing on screen depends on them.
            get { return _mo.alarmtype; }
            set
            {
                if (value != _mo.alarmtype)
                {
                    _mo.alarmtype = value;
                    OnPropertyChanged("AlarmType");
                }
            }
        }

        [LocalizeAttribute("AlarmTemp0")]
        public float AlarmTemp0
        {
            get { return _mo.alarmdata[0]; }
            set
            {
                _mo.alarmdata[0] = value;
                OnPropertyChanged("AlarmTemp0");
            }
        }

        [LocalizeAttribute("AlarmTemp1")]
        public float AlarmTemp1
        {
            get { return _mo.alarmdata[1]; }
            set
            {
                _mo.alarmdata[1] = value;
                OnPropertyChanged("AlarmTemp1");
            }
        }


        public MainItem (TempCanvas canvas)
        {
            _canvas = canvas;
            _canvasD2D = canvas._D2D;

            // This visual goes into the canvas list before _dvMeasure.
            canvas._visualList.Add(this);

            _mo = xxxmeasure.Create();

            _dvMeasure = new DrawingVisual();
            canvas._visualList.Add(_dvMeasure);
        }

        /// <summary>
        /// Starts from gmo's settings, then fixes emissivity at 97, a rectangle shape and the box
        /// from (0,0) to (DataXMax, DataYMax), so the measurement always covers the whole frame.
        /// Results change only on the next UpdateData with the GMO flag.
        /// </summary>
        public void ChangeGMO(ref xxxmeasure gmo)
        {
            _mo.Copy(ref gmo);

            _mo.emmi = 97;
            _mo.measuretype = xxxmeasuretype.rectangle;

            _mo.xydata[0] = 0;
            _mo.xydata[1] = 0;
            _mo.xydata[2] = _canvasD2D.DataXMax;
            _mo.xydata[3] = _canvasD2D.DataYMax;
        }

        public void UpdateData(TempCanvasDataFlags dataFlags)
        {

            // With no data handle nothing is updated, including the bitmap.
            if (_canvasD2D.PtrDfh == IntPtr.Zero) return;


            if (dataFlags.HasFlag(TempCanvasDataFlags.Bmp))
            {
                // Copies the pixel buffer into wbImage; this flag alone does not rebuild this
                // visual's drawing.
                _canvasD2D.wbImage.WritePixels(_canvasD2D.wbSrcRect, _canvasD2D.PtrBfd, _canvasD2D.wbBufferSize, _canvasD2D.wbStride);
            }

            if (dataFlags.HasFlag(TempCanvasDataFlags.Bmp_Palette))
            {
                // RenderOpen replaces the earlier content: image, palette and a black frame around
                // the palette.
                var dc = RenderOpen();
                dc.DrawImage(_canvasD2D.wbImage, _canvasD2D.RectImage);
                dc.DrawImage(_canvasD2D.Palette.wb, _canvasD2D.RectPalette);
                dc.DrawRectangle(null, CanvasStatic.PenBlack, _canvasD2D.RectPalette);
                dc.Close();
            }


            if (dataFlags.HasFlag(TempCanvasDataFlags.GMO))
            {
                // Fills _mr for the current _mo and frame data; the texts and markers below read
                // it.
                QuarerenAlg.mtGetResult(_canvasD2D.PtrDfh, _canvasD2D.PtrDfd, ref _mo, ref _mr);

                _ftMin = new FormattedText(_mr.min.ToString("F1"), CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize2, CanvasStatic.BrushWhite);
                _ftMax = new FormattedText(_mr.max.ToString("F1"), CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize2, CanvasStatic.BrushWhite);
                var dc = _dvMeasure.RenderOpen();

                // Centers the text in its box: a 40-wide RectMin with 24-wide text gives X =
                // RectMin.X + 8.
                _textRect.X = _canvasD2D.RectMin.X + (_canvasD2D.RectMin.Width - _ftMin.Width) / 2;
                _textRect.Y = _canvasD2D.RectMin.Y + (_canvasD2D.RectMin.Height - _ftMin.Height) / 2;
                dc.DrawText(_ftMin, _textRect.Location);

                _textRect.X = _canvasD2D.RectMax.X + (_canvasD2D.RectMax.Width - _ftMax.Width) / 2;
                _textRect.Y = _canvasD2D.RectMax.Y + (_canvasD2D.RectMax.Height - _ftMax.Height) / 2;
                dc.DrawText(_ftMax, _textRect.Location);

                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max))
                {
                    // T2D places _trackerPoint from the result's data coordinates.
                    _canvasD2D.T2D(_mr.maxX, _mr.maxY, ref _trackerPoint);
                    CanvasStatic.DrawTrack(dc, _trackerPoint, CanvasStatic.PenRed, CanvasStatic.PenGeometryBk);
                }

                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_min))
                {
                    _canvasD2D.T2D(_mr.minX, _mr.minY, ref _trackerPoint);
                    CanvasStatic.DrawTrack(dc, _trackerPoint, CanvasStatic.PenBlue, CanvasStatic.PenGeometryBk);
                }

                // The visual's new content applies only once the context is closed.
                dc.Close();
            }

        }
    }
}
