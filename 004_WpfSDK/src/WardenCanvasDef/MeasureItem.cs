/*
 * Adds the measurement layer shared by measurement shapes. It holds settings (_mo) built by
 * xxxmeasure.Create from the caller's struct, the latest result (_mr), property-grid bindings for
 * id, emissivity, track, plot and alarm settings, and an info label. DrawData paints the shape,
 * its handles when selected, the label above the shape (or below it if it would cross the top
 * edge) and, except for point items, red and blue marks at the max and min positions. Setters that
 * change only what is shown redraw directly. Emissivity instead calls UpdateData, which derived
 * classes override to recompute _mr before drawing.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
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
    /// 点线矩形的公共基类
    /// 在 ItemBase 的基础上，加入了
    /// 几何对象
    /// 区域属性
    /// 区域统计绘制
    /// </summary>
    public abstract class MeasureItem : ItemBase
    {
        #region ctd

        /// <summary>
        /// Same positional scheme as the global item's table, with more Basic entries: indices 3..7
        /// go under Basic, 8..12 under MeasureFlags and 13..15 under Alarm. Each index must appear
        /// in exactly one loop, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static void CTD()
        {
            Type type = typeof(MeasureItem);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();

            string[] names =
            {
                "Basic",
                "MeasureFlags",
                "Alarm",

                "MeasureType",
                "MeasureId",
                "Emissivity",
                "TextPos",
                "MeasureXY",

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
            // The loops rely on displayNames[i] being the localized text for names[i].
            LanguageManager.GetValues(names, displayNames);

            List<Attribute> typeList = new List<Attribute>();

            for (int i = 0; i <= 2; i++)
            {
                typeList.Add(new CategoryOrderAttribute(displayNames[i], i));
            }

            for (int i = 3; i <= 7; i++)
            {
                string name = names[i];
                string displayName = displayNames[i];
                // The description key is the property name plus "XXX", for example
                // "EmissivityXXX".
                string description = LanguageManager.GetValue(name + "XXX");
                dict.Add(name, new List<Attribute>
                {
                    new CategoryAttribute(displayNames[0]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }

            for (int i = 8; i <= 12; i++)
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

            for (int i = 13; i <= 15; i++)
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
            // The table is registered against typeof(MeasureItem).
            SetCTD(type, dict, typeList.ToArray());
        }

        #endregion ctd

        /// <summary>
        /// 构造器
        /// </summary>
        public MeasureItem(WardenCanvas canvas, ref xxxmeasure mo) : base(canvas)
        {
            // The settings come from xxxmeasure.Create applied to the caller's struct.
            _mo = xxxmeasure.Create(ref mo);
        }

        // 测温参数
        internal xxxmeasure _mo;

        // 测温计算的结果
        internal xxxresult _mr;

        // 要输出的测温字符串
        private string _infoStr;
        private FormattedText _infoFt;

        // 最小最大追踪
        private Point _trackPoint;

        /// <summary>
        /// Read-only: the measurement type is fixed once the item is built.
        /// </summary>
        public xxxmeasuretype MeasureType { get => _mo.measuretype; }

        public byte MeasureId
        {
            get => _mo.id;
            set
            {
                // Ids outside 1..16 and unchanged values are ignored without notice; setting 0 or
                // 17 leaves the id as it was and raises no event. A new id changes only the label,
                // so DrawData is enough.
                if (value == _mo.id || value < 1 || value > 16)
                    return;
                _mo.id = value;
                OnPropertyChanged(nameof(MeasureId));
                DrawData();
            }
        }

        public byte Emissivity { get => _mo.emmi;
            set
            {
                // Values outside 50..100 are ignored. UpdateData is called instead of DrawData so
                // that derived overrides can recompute the result with the new emissivity before
                // drawing.
                if (value == _mo.emmi || value < 50 || value > 100) return;
                _mo.emmi = value;
                OnPropertyChanged(nameof(Emissivity));
                UpdateData();
            }
        }

        public bool TrackMax
        {
            get => _mo.measureflags.HasFlag(xxxmeasureflags.track_max);
            set
            {
                // Track changes redraw because DrawData shows or hides the mark according to this
                // flag; TrackMin works the same way.
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max) == value) return;
                if (value)
                    _mo.measureflags |= xxxmeasureflags.track_max;
                else
                    _mo.measureflags &= (xxxmeasureflags)0b_1111_1110;
                OnPropertyChanged(nameof(TrackMax));
                DrawData();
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
                DrawData();
            }
        }

        public bool PlotMax
        {
            get => _mo.measureflags.HasFlag(xxxmeasureflags.plot_max);
            set
            {
                // The plot setters neither redraw nor return early, so PropertyChanged fires on
                // every assignment.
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
                // Raised only on a real change, with no redraw.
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
                // No range check; both alarm temperatures are written as given and notified on
                // every assignment.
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
        /// Places the label centred on the shape, one text height plus Const_InfoDeltaY above it. A
        /// shape at Y = 10 with a text height of 14 gives 10 - 3 - 14 = -7, which is above the top
        /// edge, so the label moves to Bottom + 3. Width and X are set later in DrawInfo, once the
        /// text is known.
        /// </summary>
        protected override void ChangeGeometry()
        {
            _infoCenterX = _geometryRect.X + _geometryRect.Width / 2;
            _infoRect.Y = _geometryRect.Y - Const_InfoDeltaY - CanvasStatic.FtTest.Height;
            if (_infoRect.Y < 0)
                _infoRect.Y = _geometryRect.Bottom + Const_InfoDeltaY;
            _infoRect.Height = CanvasStatic.FtTest.Height;
        }

        private void DrawInfo(DrawingContext dc)
        {
            // Point items show only the id and average, for example "M2A36.5"; other items show
            // max, min and average, for example "M2H40.1L20.0A30.2".
            if (_mo.measuretype == xxxmeasuretype.point)
            {
                _infoStr = string.Format("M{0}A{1:F1}", _mo.id, _mr.avg);
            }
            else
            {
                _infoStr = string.Format("M{0}H{1:F1}L{2:F1}A{3:F1}", _mo.id, _mr.max, _mr.min, _mr.avg);
            }
            // Invariant culture keeps '.' as the decimal point on every system.
            _infoFt = new FormattedText(_infoStr, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface, CanvasStatic.TextFontSize1, CanvasStatic.BrushTextFg);
            _infoRect.Width = _infoFt.Width;
            // Centres the label on _infoCenterX: a text width of 80 and a centre of 100 give X =
            // 60.
            _infoRect.X = _infoCenterX - _infoRect.Width / 2;
            dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _infoRect);
            dc.DrawText(_infoFt, _infoRect.Location);
        }
        protected override void DrawData()
        {
            // Drawing order is shape, handles, label, then marks, so each later element lies on
            // top of the earlier ones.
            DrawingContext dc = RenderOpen();

            DrawMeasure(dc);
            if (IsSelected)
                DrawHandles(dc);

            DrawInfo(dc);
            // Point items never get track marks, whatever the flags say.
            if (_mo.measuretype != xxxmeasuretype.point)
            {
                if (_mo.measureflags.HasFlag(xxxmeasureflags.track_max))
                {
                    // T2D fills _trackPoint from the result's max pixel; the min mark below uses
                    // the same conversion with the blue pen.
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
        /// Plain redraw here; derived classes override this to fetch _mr before calling it.
        /// </summary>
        public override void UpdateData()
        {
            DrawData();
        }
    }
}
