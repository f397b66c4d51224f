using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Maps a selected flag to SelectedImage or UnselectedImage (an image name or automation id text).
    /// </summary>
    public class SelectedToStringConverter : IValueConverter
    {
        public string SelectedImage { get; set; }

        public string UnselectedImage { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? SelectedImage : UnselectedImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
