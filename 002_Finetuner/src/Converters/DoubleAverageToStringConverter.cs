/*
 * Shows a double, such as an average, rounded to one decimal place; any non-double shows as an
 * empty string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class DoubleAverageToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is double time)) return string.Empty;

            // Math.Round defaults to banker's rounding, so 2.25 becomes 2.2; interpolation formats
            // with the current culture.
            return $"{Math.Round(time, 1)}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("ConvertBack");
        }
    }
}
