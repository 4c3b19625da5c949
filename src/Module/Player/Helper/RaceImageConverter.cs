/*
 * Multi-value converter that formats the bound values into an image URI and loads a bitmap from
 * it. Any failure yields an empty `BitmapImage`. It only converts one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace MiroTro.Module.Player.Helper
{
    public class RaceImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return new BitmapImage(new Uri(string.Format("RACE_IMAGE_URI_FORMAT", values)));
            }
            catch
            {
                return new BitmapImage();
            }
        }

        /// <summary>
        /// Only one-way bindings are supported, so converting back always throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
