/*
 * Formats a number of hours, rounded to one decimal, with a singular or plural localized text;
 * non-doubles give an empty string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class HoursAsDoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double time)
            {
                // Rounding happens before the check, so 0.96 becomes 1 and takes the one-hour
                // text, as 1.04 does.
                time = Math.Round(time, 1);
                return time.Equals(1) ? string.Format(Resource.AppResource.General_OneHour_txt, time)
                                      : string.Format(Resource.AppResource.General_Hours_txt, time);
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("ConvertBack");
        }
    }
}
