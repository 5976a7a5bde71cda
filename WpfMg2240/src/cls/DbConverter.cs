/*
 * Binding converter that shows the value -40 as the text -∞ and passes every other value through
 * unchanged. Converting back always yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WpfMg2240.cls
{
    class DbConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToInt32 throws if the bound value is neither a number nor numeric text.
            if (System.Convert.ToInt32(value) == -40) {
                return "-∞";
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
