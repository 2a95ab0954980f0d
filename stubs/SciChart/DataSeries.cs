// Stand-in for SciChart's data series: XyDataSeries<TX,TY> with a FIFO capacity.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Abt.Controls.SciChart.Model.DataSeries
{
    /// <summary>A named series of points.</summary>
    public interface IDataSeries
    {
        string SeriesName { get; set; }
    }

    /// <summary>What the surface needs to draw a series.</summary>
    internal interface IChartData
    {
        event EventHandler DataChanged;
        List<Point> Snapshot();
        string XLabel(double x);
    }

    /// <summary>X/Y values in append order; with FifoCapacity set, only the newest that many are kept.</summary>
    public class XyDataSeries<TX, TY> : IDataSeries, IChartData
    {
        readonly List<TX> _x = new List<TX>();
        readonly List<TY> _y = new List<TY>();
        readonly object _sync = new object();

        /// <summary>
        /// This stub signals updates through DataChanged with empty arguments. SciChart's data
        /// series raise DataSeriesChanged instead.
        /// </summary>
        public event EventHandler DataChanged;

        public string SeriesName { get; set; }

        public int? FifoCapacity { get; set; }

        public int Count
        {
            get { lock (_sync) return _y.Count; }
        }

        public IList<TY> YValues
        {
            get { lock (_sync) return _y.AsReadOnly(); }
        }

        public void Append(TX x, TY y)
        {
            lock (_sync)
            {
                if (FifoCapacity.HasValue && FifoCapacity.Value > 0)
                {
                    int over = _y.Count + 1 - FifoCapacity.Value;
                    if (over > 0)
                    {
                        _x.RemoveRange(0, over);
                        _y.RemoveRange(0, over);
                    }
                }
                _x.Add(x);
                _y.Add(y);
            }
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            lock (_sync)
            {
                _x.Clear();
                _y.Clear();
            }
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        List<Point> IChartData.Snapshot()
        {
            lock (_sync)
            {
                var pts = new List<Point>(_y.Count);
                for (int i = 0; i < _y.Count; i++)
                {
                    pts.Add(new Point(ToDouble(_x[i]), ToDouble(_y[i])));
                }
                return pts;
            }
        }

        string IChartData.XLabel(double x)
        {
            return typeof(TX) == typeof(DateTime) ? new DateTime((long)x).ToString("HH:mm:ss") : x.ToString("G4");
        }

        static double ToDouble(object v)
        {
            if (v is DateTime) return ((DateTime)v).Ticks;
            return Convert.ToDouble(v);
        }
    }
}
