/*
 * Maps a bound value to a gender image for WPF bindings: the value fills in the file name of a
 * pack URI to a drawing among the application's resources, and binding back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace MiroTro.Module.Player.Helper
{
    public class GenderImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return new BitmapImage(new Uri(string.Format("pack://application:,,,/Resource/Drawings/gender{0}.png", value)));
            }
            catch
            {
                // Any failure while building the URI or the image yields an empty bitmap instead
                // of an exception.
                return new BitmapImage();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
