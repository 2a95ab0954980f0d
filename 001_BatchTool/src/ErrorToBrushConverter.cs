using log4net;
using System;
using System.Windows.Data;
using WpfSDK;
using WpfSDK.SDKDef;
using WpfSDK.TypeDef;

#if DEBUG
using System.Windows;
#endif

namespace BatchTool
{
    public class ErrorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if ((OperateError)value == OperateError.SUCCESS)
                return System.Windows.Media.Brushes.LightGreen;
            else
                return System.Windows.Media.Brushes.Red;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
