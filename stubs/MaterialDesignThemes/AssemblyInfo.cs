// Stand-in for MaterialDesignThemes' XAML namespace mapping (materialDesign: prefix).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
