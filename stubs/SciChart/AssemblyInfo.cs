// Stand-in for the SciChart library's XAML namespace mapping and namespaces the code imports.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "Abt.Controls.SciChart.Model.DataSeries")]

namespace Abt.Controls.SciChart
{
    // Code imports this namespace; it holds nothing the code calls.
    internal static class NamespaceMarker
    {
    }
}

namespace Abt.Controls.SciChart.Visuals.Axes
{
    // Code imports this namespace; it holds nothing the code calls.
    internal static class NamespaceMarker
    {
    }
}
