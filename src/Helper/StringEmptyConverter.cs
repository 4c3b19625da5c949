/*
 * A one-way WPF value converter that passes a non-empty string through and otherwise returns the
 * ConverterParameter, so a binding can show fallback text for null or empty values.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MiroTro.Helper
{
    public class StringEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty((string)value))
            {
                return value;
            }
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
