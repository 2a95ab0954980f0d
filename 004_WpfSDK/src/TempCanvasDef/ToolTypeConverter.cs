/*
 * Binding converter that returns true when the ToolType value's name equals the parameter string;
 * ToolType.Line with parameter "Line" gives true, and with "Point" it gives false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace WpfSDK.TempCanvasDef
{
    [ValueConversion(typeof(ToolType), typeof(bool))]
    public class ToolTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Enum.GetName(typeof(ToolType), value) == (string)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotSupportedException();
        }
    }
}
