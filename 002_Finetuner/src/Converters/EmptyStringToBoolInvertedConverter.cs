using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// True when the value's text is empty.
    /// </summary>
    public class EmptyStringToBoolInvertedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives true. Whitespace-only text counts as not empty and gives false.
            return string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
