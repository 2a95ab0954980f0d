// Stand-in for SciChart's SciChartSurface and IUpdateSuspender: a plain WPF line chart.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Visuals.Axes;

namespace Abt.Controls.SciChart.Visuals
{
    /// <summary>Holds redraws back until disposed.</summary>
    public interface IUpdateSuspender : IDisposable
    {
    }

    /// <summary>Draws each visible series as a line, all scaled into the bounds; X by value (DateTime by ticks).</summary>
    public class SciChartSurface : Control
    {
        const double LeftPad = 48, BottomPad = 18, TopPad = 4, RightPad = 4;

        readonly ObservableCollection<FastLineRenderableSeries> _renderableSeries = new ObservableCollection<FastLineRenderableSeries>();
        readonly List<FastLineRenderableSeries> _hooked = new List<FastLineRenderableSeries>();
        int _suspendCount;
        bool _dirty;

        public SciChartSurface()
        {
            _renderableSeries.CollectionChanged += (s, e) =>
            {
                foreach (var r in _hooked) r.Changed -= Series_Changed;
                _hooked.Clear();
                _hooked.AddRange(_renderableSeries);
                foreach (var r in _hooked) r.Changed += Series_Changed;
                Redraw();
            };
        }

        public ObservableCollection<FastLineRenderableSeries> RenderableSeries
        {
            get { return _renderableSeries; }
        }

        public NumericAxis YAxis { get; set; }

        public IUpdateSuspender SuspendUpdates()
        {
            lock (_hooked) _suspendCount++;
            return new Suspender(this);
        }

        void Resume()
        {
            bool redraw;
            lock (_hooked)
            {
                _suspendCount--;
                redraw = _suspendCount == 0 && _dirty;
            }
            if (redraw) Redraw();
        }

        void Series_Changed(object sender, EventArgs e)
        {
            Redraw();
        }

        void Redraw()
        {
            lock (_hooked)
            {
                if (_suspendCount > 0)
                {
                    _dirty = true;
                    return;
                }
                _dirty = false;
            }
            if (Dispatcher.CheckAccess()) InvalidateVisual();
            else Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        protected override void OnRender(DrawingContext dc)
        {
            var size = new Size(ActualWidth, ActualHeight);
            dc.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(size));
            var plot = new Rect(LeftPad, TopPad, Math.Max(0, size.Width - LeftPad - RightPad), Math.Max(0, size.Height - TopPad - BottomPad));
            Brush fg = Foreground ?? Brushes.Gray;
            dc.DrawRectangle(null, new Pen(fg, 1), plot);

            var lines = _renderableSeries.Where(r => r.IsVisible && r.DataSeries is IChartData)
                .Select(r => new { r.SeriesColor, Data = (IChartData)r.DataSeries, Points = ((IChartData)r.DataSeries).Snapshot() })
                .Where(l => l.Points.Count > 0).ToList();
            if (lines.Count == 0 || plot.Width <= 0 || plot.Height <= 0)
            {
                return;
            }
            var all = lines.SelectMany(l => l.Points).ToList();
            // X here always runs from the data's own smallest to largest value, since this surface
            // has no X axis. In SciChart, the surface takes an XAxis whose settings decide the X
            // range.
            double x0 = all.Min(p => p.X), x1 = all.Max(p => p.X), y0 = all.Min(p => p.Y), y1 = all.Max(p => p.Y);
            if (x1 <= x0) x1 = x0 + 1;
            if (y1 <= y0) { y0 -= 0.5; y1 += 0.5; }
            var ya = YAxis;
            if (ya != null && ya.AutoRange == AutoRange.Never && ya.VisibleRange != null && ya.VisibleRange.Max > ya.VisibleRange.Min)
            {
                y0 = ya.VisibleRange.Min;
                y1 = ya.VisibleRange.Max;
            }
            Func<Point, Point> map = p => new Point(
                plot.Left + (p.X - x0) / (x1 - x0) * plot.Width,
                plot.Bottom - (p.Y - y0) / (y1 - y0) * plot.Height);

            dc.PushClip(new RectangleGeometry(plot));
            if (ya != null)
            {
                DrawGrid(dc, plot, y0, y1, ya.MinorDelta, new Pen(fg, 0.3));
                DrawGrid(dc, plot, y0, y1, ya.MajorDelta, new Pen(fg, 0.8));
            }
            foreach (var l in lines)
            {
                var geo = new StreamGeometry();
                using (var ctx = geo.Open())
                {
                    ctx.BeginFigure(map(l.Points[0]), false, false);
                    ctx.PolyLineTo(l.Points.Skip(1).Select(map).ToList(), true, false);
                }
                geo.Freeze();
                dc.DrawGeometry(null, new Pen(new SolidColorBrush(l.SeriesColor), 1), geo);
            }
            dc.Pop();

            // This stub labels only the two ends of each axis, while SciChart's axes label every
            // major tick.
            DrawText(dc, y1.ToString("F1"), fg, new Point(2, plot.Top));
            DrawText(dc, y0.ToString("F1"), fg, new Point(2, plot.Bottom - 12));
            DrawText(dc, lines[0].Data.XLabel(x0), fg, new Point(plot.Left, plot.Bottom + 2));
            var right = new FormattedText(lines[0].Data.XLabel(x1), CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, fg, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(right, new Point(plot.Right - right.Width, plot.Bottom + 2));
        }

        static void DrawGrid(DrawingContext dc, Rect plot, double y0, double y1, double delta, Pen pen)
        {
            if (delta <= 0 || (y1 - y0) / delta > 500) return;
            for (double v = Math.Ceiling(y0 / delta) * delta; v <= y1; v += delta)
            {
                double y = plot.Bottom - (v - y0) / (y1 - y0) * plot.Height;
                dc.DrawLine(pen, new Point(plot.Left, y), new Point(plot.Right, y));
            }
        }

        void DrawText(DrawingContext dc, string text, Brush brush, Point at)
        {
            dc.DrawText(new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 10, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip), at);
        }

        class Suspender : IUpdateSuspender
        {
            SciChartSurface _owner;

            public Suspender(SciChartSurface owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                var o = _owner;
                _owner = null;
                o?.Resume();
            }
        }
    }
}
