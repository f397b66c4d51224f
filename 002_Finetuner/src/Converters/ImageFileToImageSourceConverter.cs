using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Turns an image file name or path into an image source.
    /// </summary>
    public class ImageFileToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string file && !string.IsNullOrEmpty(file) ? ImageSource.FromFile(file) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
