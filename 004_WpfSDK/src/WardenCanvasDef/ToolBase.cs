/*
 * Base for canvas tools that receive mouse events, plus a converter that binds a ToolType value to
 * a boolean per tool.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using System;

namespace WpfSDK.WardenCanvasDef
{
    [ValueConversion(typeof(ToolType), typeof(bool))]
    public class ToolTypeConverter : IValueConverter
    {
        #region IValueConverter 成员
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True only when the enum member name equals the string parameter, so each control
            // bound with its own member name as parameter is checked for exactly one tool.
            return Enum.GetName(typeof(ToolType), value) == (string)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new System.NotSupportedException();
        }
        #endregion
    }


    public abstract class ToolBase
    {
        public abstract void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e);
        public abstract void OnMouseMove(WardenCanvas canvas, MouseEventArgs e);
        public abstract void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e);
        /// <summary>
        /// Defaults to the arrow; mouse-wheel handling is optional and does nothing unless a tool
        /// overrides it.
        /// </summary>
        public virtual void SetCursor(WardenCanvas canvas)
        {
            canvas.Cursor = Cursors.Arrow;
        }
        public virtual void OnMouseWheel(WardenCanvas canvas, MouseWheelEventArgs e)
        {
        }
        public const double LineDelta = 10d;
    }
}
