using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Maps a selected flag to SelectedColor or UnselectedColor.
    /// </summary>
    public class SelectedToColorConverter : IValueConverter
    {
        public Color SelectedColor { get; set; }

        public Color UnselectedColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than true, including null and non-bool values, gives UnselectedColor.
            return value is bool b && b ? SelectedColor : UnselectedColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
