// Stand-in for MaterialDesignThemes' PackIcon: shows a plain symbol for the icon kinds the code names.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>The icon kinds the code uses.</summary>
    public enum PackIconKind
    {
        Camera,
        CursorPointer,
        Play,
        Record,
        Refresh,
        Ruler,
        Stop,
        Tune,
        Video,
    }

    /// <summary>Draws the Kind as one text symbol in the Foreground brush.</summary>
    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            "Kind", typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(PackIconKind.Play, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        /// <summary>
        /// Symbols is indexed by enum order, so kinds and symbols must stay in step; the library's
        /// PackIcon draws vector path data, not a font character.
        /// </summary>
        static readonly string[] Symbols = { "\u25A3", "\u2196", "\u25B6", "\u25CF", "\u21BB", "\u2194", "\u25A0", "\u2261", "\u25B7" };

        FormattedText Text()
        {
            return new FormattedText(Symbols[(int)Kind], CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI Symbol"), 16, Foreground ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var t = Text();
            return new Size(t.Width, t.Height);
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawText(Text(), new Point(0, 0));
        }
    }
}
