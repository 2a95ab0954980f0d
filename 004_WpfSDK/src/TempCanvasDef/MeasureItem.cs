/*
 * Gives the canvas its selectable, draggable measurement shapes. ItemBase holds what all shapes
 * share: a hit test that checks numbered resize handles before the shape body, drawing the handles
 * as black squares with white centers, and a redraw on every selection change. Subclasses supply
 * the geometry, handle positions, cursors, movement and DrawMeasure. MeasureItem adds the
 * measurement settings _mo, edited in a localized property grid, and the results _mr. Its DrawData
 * layers the shape, the handles, a text label placed at one of four corners around _geometryStart
 * and optional hottest and coldest point markers. Setters that change what is shown redraw at
 * once; alarm setters only raise change notifications.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using WpfSDK.SDKDef;


namespace WpfSDK.TempCanvasDef
{
    /// <summary>
    /// Base for shapes drawn into their own DrawingVisual; derived classes must keep _geometryRect
    /// current, because Contains and IntersectsWith use it.
    /// </summary>
    public abstract class ItemBase : DrawingVisual, INotifyPropertyChanged
    {
        protected readonly TempCanvas _canvas;
        protected readonly TempCanvasD2D _canvasD2D;

        /// <summary>
        /// Outer and inner handle fills, shared by all items.
        /// </summary>
        private static SolidColorBrush handleBrush1 = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        private static SolidColorBrush handleBrush2 = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

        /// <summary>
        /// Handle square side; the same size is used both to draw handles and to hit them.
        /// </summary>
        private const double Const_HandleSize = 6;
        protected const double Const_HitTestWidth = 8;
        protected const double Const_LineWidth = 1;
        /// <summary>
        /// Gap between the label and _geometryStart, used on both axes.
        /// </summary>
        protected const double Const_InfoDeltaY = 3;

        /// <summary>
        /// Set only through IsSelected, which redraws on change.
        /// </summary>
        protected bool _isSelected = false;
        protected Rect _geometryRect = new Rect();
        protected Point _geometryStart = new Point();
        protected Rect _infoRect = new Rect();
        /// <summary>
        /// Scratch handle values, overwritten for each handle.
        /// </summary>
        private Point _handleCenter = new Point();
        private Rect _handleRect = new Rect();


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public ItemBase (TempCanvas canvas)
        {
            _canvas = canvas;
            _canvasD2D = _canvas._D2D;
        }

        /// <summary>
        /// Body hit test on the bounding rectangle; shapes that are not rectangles can override it.
        /// </summary>
        public virtual bool Contains(Point point)
        {
            return _geometryRect.Contains(point);
        }

        /// <summary>
        /// Returns a handle number from 1 to HandleCount, 0 for the body, or -1 for a miss. Handles
        /// are tested only while selected, and before the body, so an overlapping handle wins. With
        /// a handle centered at (100,50), the hit square spans 97 to 103 by 47 to 53, so (102,52)
        /// returns that handle.
        /// </summary>
        public int MakeHitTest(Point point)
        {
            if (IsSelected)
            {
                for (int i = 1; i <= HandleCount; i++)
                {
                    GetHandleCenter(i, ref _handleCenter);
                    _handleRect.X = _handleCenter.X - Const_HandleSize / 2;
                    _handleRect.Y = _handleCenter.Y - Const_HandleSize / 2;
                    _handleRect.Width = Const_HandleSize;
                    _handleRect.Height = Const_HandleSize;
                    if (_handleRect.Contains(point))
                    {
                        return i;
                    }
                }
            }

            if (Contains(point))
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Rectangle-selection test, also on the bounding rectangle only.
        /// </summary>
        public bool IntersectsWith(Rect rectangle)
        {
            return _geometryRect.IntersectsWith(rectangle);
        }

        /// <summary>
        /// Default does nothing; overrides can reorder the geometry after editing.
        /// </summary>
        public virtual void Normalize()
        {
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Redraws only on a real change, so that handles appear or disappear.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    DrawData();
                }
            }
        }

        public abstract void Move(double deltaX, double deltaY);
        protected abstract void ChangeGeometry();

        /// <summary>
        /// Handles are numbered from 1; a count of 0 gives no handles.
        /// </summary>
        public abstract int HandleCount { get; }

        public abstract void GetHandleCenter(int handleNumber, ref Point handleCenter);
        public abstract Cursor GetHandleCursor(int handleNumber);
        public abstract void MoveHandleTo(int handleNumber, Point point);


        /// <summary>
        /// Each handle is a black 6×6 square with a white 3×3 square centered inside it. A center
        /// at (10,10) gives the outer square 7 to 13 and the inner square 8.5 to 11.5.
        /// </summary>
        protected void DrawHandles(DrawingContext dc)
        {
            for (int i = 1; i <= HandleCount; i++)
            {
                GetHandleCenter(i, ref _handleCenter);
                _handleRect.X = _handleCenter.X - Const_HandleSize / 2;
                _handleRect.Y = _handleCenter.Y - Const_HandleSize / 2;
                _handleRect.Width = Const_HandleSize;
                _handleRect.Height = Const_HandleSize;
                dc.DrawRectangle(handleBrush1, null, _handleRect);

                _handleRect.X = _handleCenter.X - Const_HandleSize / 4;
                _handleRect.Y = _handleCenter.Y - Const_HandleSize / 4;
                _handleRect.Width = Const_HandleSize / 2;
                _handleRect.Height = Const_HandleSize / 2;
                dc.DrawRectangle(handleBrush2, null, _handleRect);
            }
        }


        protected abstract void DrawMeasure(DrawingContext dc);

        /// <summary>
        /// RenderOpen discards the old content; handles are drawn after the shape so they sit on
        /// top.
        /// </summary>
        protected virtual void DrawData()
        {
            var dc = RenderOpen();

            DrawMeasure(dc);

            if (IsSelected)
            {
                DrawHandles(dc);
            }

            dc.Close();
        }
        /// <summary>
        /// Virtual entry point for data changes; the base only redraws.
        /// </summary>
        public virtual void UpdateData()
        {
            DrawData();
        }
    }


    /// <summary>
    /// Adds measurement settings and results to a shape. _mr must be set before any redraw, since
    /// DrawData reads it.
    /// </summary>
    public abstract class MeasureItem : ItemBase
    {
        /// <summary>
        /// _mo holds the settings shown in the grid; _mr holds the results used in the label and
        /// markers.
        /// </summary>
        internal xxxmeasure _mo;
        internal xxxresult _mr;

        private FormattedText _infoFt = null;
        /// <summary>
        /// Filled by T2D for each marker.
        /// </summary>
        private Point _trackPoint = new Point();


        /// <summary>
        /// Same localization scheme as MainItem: MeasureType to MeasureXY go under Basic (orders 3
        /// to 7), TrackMax to PlotMin under MeasureFlags (8 to 12), and the alarm fields under
        /// Alarm (13 to 15).
        /// </summary>
        public static void CTD()
        {
            Type type = typeof(MeasureItem);

            var dic = new Dictionary<string, Attribute[]>();
            string[] categorys = { "Basic", "MeasureFlags", "Alarm", "MeasureType", "MeasureId", "Emissivity", "TextPos", "MeasureXY", "TrackMax", "TrackMin", "PlotMax", "PlotAvg", "PlotMin", "AlarmType", "AlarmTemp0", "AlarmTemp1" };
            string[] strings = new string[categorys.Length];
            LanguageManager.GetValues(categorys, strings);

            var categoryOrderAttributes = new List<Attribute>();
            for (int i = 0; i <= 2; i++)
            {
                categoryOrderAttributes.Add(new CategoryOrderAttribute(strings[i], i));
            }

            for (int i = 3; i <= 7; i++)
            {
                var propertyName = categorys[i];
                var propertyDisplayName = strings[i];
                // If the lookup returns its key, no translation exists and the description is
                // blank.
                var propertyDescription = LanguageManager.GetValue(propertyName + "XXX");
                if (propertyDescription == propertyName + "XXX") propertyDescription = "";
                dic.Add(propertyName, (new List<Attribute>{
                new CategoryAttribute(strings[0]),
                new PropertyOrderAttribute(i),
                new DisplayNameAttribute(propertyDisplayName),
                new DescriptionAttribute(propertyDescription)
                    }).ToArray());
            }

            for (int i = 8; i <= 12; i++)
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

            for (int i = 13; i <= 15; i++)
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


        public MeasureItem (TempCanvas canvas, ref xxxmeasure mo) : base(canvas)
        {
            // _mo is built from mo by xxxmeasure.Create; _mr is not set here.
            _mo = xxxmeasure.Create(ref mo);
        }

        /// <summary>
        /// No setter, so the shape type cannot be changed from the grid.
        /// </summary>
        [LocalizeAttribute("MeasureType")]
        public xxxmeasuretype MeasureType
        {
            get { return _mo.measuretype; }
        }

        [LocalizeAttribute("MeasureId")]
        public byte MeasureId
        {
            get { return _mo.id; }
            set
            {
                // Values outside 1 to 16 are ignored without notice; 0 or 17 leave the id
                // unchanged. A redraw follows because the label starts with "M" and the id.
                if (value != _mo.id && value >= 1 && value <= 16)
                {
                    _mo.id = value;
                    OnPropertyChanged("MeasureId");
                    DrawData();
                }
            }
        }

        [LocalizeAttribute("Emissivity")]
        public byte Emissivity
        {
            get { return _mo.emmi; }
            set
            {
                // Only 50 to 100 is accepted. The change goes through the virtual UpdateData,
                // which in this class only redraws.
                if (value != _mo.emmi && value >= 50 && value <= 100)
                {
                    _mo.emmi = value;
                    OnPropertyChanged("Emissivity");
                    UpdateData();
                }
            }
        }

        [LocalizeAttribute("TextPos")]
        public xxxtextpos TextPos
        {
            get { return _mo.textpos; }
            set
            {
                // Redraws because the label position depends on TextPos.
                if (value != _mo.textpos)
                {
                    _mo.textpos = value;
                    OnPropertyChanged("TextPos");
                    DrawData();
                }
            }
        }

        [LocalizeAttribute("TrackMax")]
        public bool TrackMax
        {
            get { return _mo.measureflags.HasFlag(xxxmeasureflags.track_max); }
            set
            {
                // Returns early when unchanged; otherwise redraws so the marker is added or
                // removed.
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max) == value) return;
                if (value) _mo.measureflags |= xxxmeasureflags.track_max;
                else _mo.measureflags &= ~xxxmeasureflags.track_max;
                OnPropertyChanged("TrackMax");
                DrawData();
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
                DrawData();
            }
        }

        [LocalizeAttribute("PlotMax")]
        public bool PlotMax
        {
            get { return _mo.measureflags.HasFlag(xxxmeasureflags.plot_max); }
            set
            {
                // Changes which lines the label shows, so the item redraws.
                if (value) _mo.measureflags |= xxxmeasureflags.plot_max;
                else _mo.measureflags &= ~xxxmeasureflags.plot_max;
                OnPropertyChanged("PlotMax");
                DrawData();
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
                DrawData();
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
                DrawData();
            }
        }


        [LocalizeAttribute("AlarmType")]
        public xxxalarmtype AlarmType
        {
            get { return _mo.alarmtype; }
            set
            {
                // Alarm fields are not drawn, so they only notify.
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


        /// <summary>
        /// Geometry changes need no extra work at this level.
        /// </summary>
        protected override void ChangeGeometry()
        {
        }


        /// <summary>
        /// Builds the label and places it at a corner around _geometryStart. A spot shows only the
        /// average, e.g. "M3: 25.4". Other shapes add one line per plot flag; with plot_max and
        /// plot_min set: "M2", "Max: 36.5", "Min: 21.0".
        /// </summary>
        private void DrawInfo(DrawingContext dc)
        {
            var measureFlags = _mo.measureflags;
            var str = string.Format("M{0}", _mo.id);


            if (_mo.measuretype == xxxmeasuretype.point)
            {
                str += string.Format(": {0:F1}", _mr.avg);
            }
            else
            {
                if (measureFlags.HasFlag(xxxmeasureflags.plot_max))
                {
                    str += string.Format("\r\nMax: {0:F1}", _mr.max);
                }
                if (measureFlags.HasFlag(xxxmeasureflags.plot_avg))
                {
                    str += string.Format("\r\nAvg: {0:F1}", _mr.avg);
                }
                if (measureFlags.HasFlag(xxxmeasureflags.plot_min))
                {
                    str += string.Format("\r\nMin: {0:F1}", _mr.min);
                }
            }


            _infoFt = new FormattedText(str, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize1, CanvasStatic.BrushTextFg);
            var w = _infoFt.Width;
            var h = _infoFt.Height;

            double infoX;
            double infoY;

            var textPos = _mo.textpos;
            // The offset is Const_InfoDeltaY + Const_LineWidth = 4. With the start at (100,80) and
            // a 50×30 label, LeftTop puts it at (46,46).
            if (xxxtextpos.LeftTop == textPos)
            {
                infoX = _geometryStart.X - w - Const_InfoDeltaY - Const_LineWidth;
                infoY = _geometryStart.Y - h - Const_InfoDeltaY - Const_LineWidth;
            }
            else if (xxxtextpos.LeftBottom == textPos)
            {
                infoX = _geometryStart.X - w - Const_InfoDeltaY - Const_LineWidth;
                infoY = _geometryStart.Y + Const_InfoDeltaY + Const_LineWidth;
            }
            else if (xxxtextpos.RightTop == textPos)
            {
                infoX = _geometryStart.X + Const_InfoDeltaY + Const_LineWidth;
                infoY = _geometryStart.Y - h - Const_InfoDeltaY - Const_LineWidth;
            }
            else
            {
                infoX = _geometryStart.X + Const_InfoDeltaY + Const_LineWidth;
                infoY = _geometryStart.Y + Const_InfoDeltaY + Const_LineWidth;
            }


            _infoRect.X = infoX;
            _infoRect.Y = infoY;
            _infoRect.Width = w;
            _infoRect.Height = h;

            // The background goes first so the text is drawn over it.
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _infoRect);
            dc.DrawText(_infoFt, _infoRect.Location);
        }


        /// <summary>
        /// Draw order is shape, handles, label, then markers, so the markers sit on top of
        /// everything.
        /// </summary>
        protected override void DrawData()
        {
            var dc = RenderOpen();
            DrawMeasure(dc);
            if (IsSelected)
            {
                DrawHandles(dc);
            }

            DrawInfo(dc);


            // Spots get no markers, whatever their track flags say.
            if (_mo.measuretype != xxxmeasuretype.point)
            {
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max))
                {
                    _canvasD2D.T2D(_mr.maxX, _mr.maxY, ref _trackPoint);
                    CanvasStatic.DrawTrack(dc, _trackPoint, CanvasStatic.PenRed, CanvasStatic.PenGeometryBk);
                }
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_min))
                {
                    _canvasD2D.T2D(_mr.minX, _mr.minY, ref _trackPoint);
                    CanvasStatic.DrawTrack(dc, _trackPoint, CanvasStatic.PenBlue, CanvasStatic.PenGeometryBk);
                }
            }

            dc.Close();
        }
        /// <summary>
        /// Redraws with the current _mr; results are not recomputed here.
        /// </summary>
        public override void UpdateData()
        {
            DrawData();
        }
    }



}
