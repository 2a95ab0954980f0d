// Stand-in for MaterialDesignThemes' Card: a content holder drawn with a light border.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>Shows its Content inside a rounded border.</summary>
    public class Card : ContentControl
    {
        /// <summary>
        /// This stub draws a fixed one-pixel light grey border with no shadow, while the library's
        /// Card takes its look from a theme style with an elevation shadow.
        /// </summary>
        public Card()
        {
            BorderBrush = Brushes.LightGray;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(4);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.CornerRadiusProperty, new CornerRadius(2));
            border.SetBinding(Border.BorderBrushProperty, new System.Windows.Data.Binding("BorderBrush") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            border.SetBinding(Border.BorderThicknessProperty, new System.Windows.Data.Binding("BorderThickness") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            border.SetBinding(Border.PaddingProperty, new System.Windows.Data.Binding("Padding") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            border.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding("Background") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(Card)) { VisualTree = border };
        }
    }
}
