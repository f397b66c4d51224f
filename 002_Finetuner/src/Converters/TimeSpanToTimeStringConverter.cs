using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Shows a time span as hours and minutes, e.g. 2:05.
    /// </summary>
    public class TimeSpanToTimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var timeSpan = value is TimeSpan t ? t : TimeSpan.Zero;
            // Hours are the total, so 26 h 5 min shows 26:05. Seconds are dropped, and a
            // non-TimeSpan value shows 0:00.
            return string.Format(culture, "{0}:{1:00}", (int)timeSpan.TotalHours, timeSpan.Minutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
