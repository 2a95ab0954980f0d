/*
 * Shows measurement series on a SciChart surface and keeps its vertical axis and series buffer
 * sizes matched to the chart settings of the shared ClsHead. Settings are applied once at
 * construction and again whenever a property whose name starts with Chart_ changes. Series added
 * later get the buffer size through the collection-changed handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Axes;
using IRToolPro.ConfigDef;

namespace IRToolPro.CoreDef
{
    /// <summary>Chart of the measure results; follows the chart settings of ClsHead.</summary>
    public partial class ChartXView : UserControl
    {
        private readonly ClsHead _clsHead;

        public ChartXView()
        {
            InitializeComponent();
            // App.Instance.configService exists only after DoMain, so the designer stops here.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            _clsHead = App.Instance.configService._clsHead;
            sciChart.YAxis = new NumericAxis();
            sciChart.RenderableSeries.CollectionChanged += (s, e) => ApplyCacheCount();
            _clsHead.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName.StartsWith("Chart_"))
                {
                    ApplySettings();
                }
            };
            ApplySettings();
        }

        private void ApplySettings()
        {
            NumericAxis axis = sciChart.YAxis;
            // With auto range off the axis keeps the range set on the next line; for example
            // Chart_Min 0 and Chart_Max 100 show 0 to 100.
            axis.AutoRange = _clsHead.Chart_AutoRange ? AutoRange.Always : AutoRange.Never;
            axis.VisibleRange = new DoubleRange(_clsHead.Chart_Min, _clsHead.Chart_Max);
            axis.MinorDelta = _clsHead.Chart_MinorDelta;
            axis.MajorDelta = _clsHead.Chart_MajorDelta;
            ApplyCacheCount();
            sciChart.InvalidateVisual();
        }

        private void ApplyCacheCount()
        {
            foreach (var series in sciChart.RenderableSeries)
            {
                var dataSeries = series.DataSeries as XyDataSeries<DateTime, float>;
                if (dataSeries != null)
                {
                    // The series keeps only the newest N points, for example 300; only
                    // XyDataSeries<DateTime, float> series are affected.
                    dataSeries.FifoCapacity = _clsHead.Chart_CacheCount;
                }
            }
        }
    }
}
