using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// VerifiedColor for a non-empty text (for example a known owner), else UnverifiedColor.
    /// </summary>
    public class StringToColorConverter : IValueConverter
    {
        public Color VerifiedColor { get; set; }

        public Color UnverifiedColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? UnverifiedColor : VerifiedColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
