// Stand-in for SciChart's NumericAxis, AutoRange and DoubleRange: the Y axis settings the surface draws by.
namespace Abt.Controls.SciChart
{
    public enum AutoRange { Always, Never }

    /// <summary>A closed range of doubles.</summary>
    public class DoubleRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; set; }
        public double Max { get; set; }
    }
}

namespace Abt.Controls.SciChart.Visuals.Axes
{
    /// <summary>Y axis: VisibleRange is used unless AutoRange is Always; grid lines every MinorDelta and MajorDelta.</summary>
    public class NumericAxis
    {
        public AutoRange AutoRange { get; set; } = AutoRange.Always;
        public DoubleRange VisibleRange { get; set; }
        public double MinorDelta { get; set; }
        public double MajorDelta { get; set; }
    }
}
