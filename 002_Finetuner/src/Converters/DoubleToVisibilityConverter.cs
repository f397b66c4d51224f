/*
 * Treats a double as visible only when it exceeds 0.09, so 0.05 hides and 0.1 shows; non-doubles
 * give false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class DoubleToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Values up to this small threshold count as zero.
        /// </summary>
        private const double Epsilon = 0.09;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is double visible))
                return false;

            return visible > Epsilon;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
