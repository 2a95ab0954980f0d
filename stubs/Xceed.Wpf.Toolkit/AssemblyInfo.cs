// Stand-in for the Extended WPF Toolkit's XAML namespace mapping (xctk: prefix).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid.Attributes")]

namespace Xceed.Wpf.Toolkit
{
    // Code imports this namespace; it holds nothing the code calls.
    internal static class NamespaceMarker
    {
    }
}
