// Stand-in for SciChart's FastLineRenderableSeries: a line drawn from one data series.
using System;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;

namespace Abt.Controls.SciChart.Visuals.RenderableSeries
{
    /// <summary>How the surface draws one data series: its colour and whether it shows.</summary>
    public class FastLineRenderableSeries
    {
        IDataSeries _dataSeries;
        bool _isVisible = true;
        Color _seriesColor = Colors.White;

        internal event EventHandler Changed;

        /// <summary>
        /// In this stub DataSeries is a plain property. In SciChart it is a dependency property
        /// that can be bound in XAML.
        /// </summary>
        public IDataSeries DataSeries
        {
            get { return _dataSeries; }
            set
            {
                var old = _dataSeries as IChartData;
                if (old != null) old.DataChanged -= OnChanged;
                _dataSeries = value;
                var cur = _dataSeries as IChartData;
                if (cur != null) cur.DataChanged += OnChanged;
                OnChanged(this, EventArgs.Empty);
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; OnChanged(this, EventArgs.Empty); }
        }

        public Color SeriesColor
        {
            get { return _seriesColor; }
            set { _seriesColor = value; OnChanged(this, EventArgs.Empty); }
        }

        void OnChanged(object sender, EventArgs e)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
