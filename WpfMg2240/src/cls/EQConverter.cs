/*
 * Binding converter that halves the bound integer for display. Integer division truncates toward
 * zero, so 7 gives 3 and -7 gives -3. Converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WpfMg2240.cls
{
    class EQConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value) / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
