/*
 * Renders a timestamp as a localized relative age in minutes, hours, days, months or years ago. It
 * picks the largest unit whose whole count is at least one. Each unit has a singular and a plural
 * resource string, and both are formatted with the count.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    public class DateTimeToElapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DateTime.MinValue counts as no value and shows a dash, as non-DateTime input does.
            if (value is DateTime dateTime && dateTime != DateTime.MinValue)
            {
                var timeZone = TimeZoneInfo.Local;

                // Utc and Unspecified kinds are both treated as UTC and shifted to local time
                // before they are compared with DateTime.Now.
                if (!dateTime.Kind.Equals(DateTimeKind.Local))
                    dateTime = TimeZoneInfo.ConvertTimeFromUtc(dateTime, timeZone);
                var now = DateTime.Now;

                var diff = now - dateTime;
                // Truncating casts pick the unit: 23 h 59 min has TotalDays 0.99, which casts to
                // 0, so it falls through to hours and shows 23.
                if ((int)diff.TotalDays > 0)
                {
                    if ((int)diff.TotalDays == 1)
                        return string.Format(Resource.AppResource.General_OneDayAgo_txt, (int)diff.TotalDays);

                    if ((int)diff.TotalDays >= 30)
                    {
                        // Months are fixed 30-day blocks and years are 12 of those: 45 or 59 days
                        // give one month, while 360 days give 12 months and so one year.
                        var months = (int)diff.TotalDays / 30;
                        if (months == 1)
                            return string.Format(Resource.AppResource.General_OneMonthAgo_txt, months);

                        if (months >= 12)
                        {
                            var years = months / 12;
                            if (years == 1)
                                return string.Format(Resource.AppResource.General_OneYearAgo_txt, years);

                            return string.Format(Resource.AppResource.General_YearsAgo_txt, years);
                        }
                        return string.Format(Resource.AppResource.General_MonthsAgo_txt, months);
                    }
                    return string.Format(Resource.AppResource.General_DaysAgo_txt, (int)diff.TotalDays);
                }
                if ((int)diff.TotalHours > 0)
                {
                    if ((int)diff.TotalHours == 1)
                        return string.Format(Resource.AppResource.General_HourAgo_txt, (int)diff.TotalHours);

                    return string.Format(Resource.AppResource.General_HoursAgo_txt, (int)diff.TotalHours);
                }
                if ((int)diff.TotalMinutes > 0)
                {
                    if ((int)diff.TotalMinutes == 1)
                        return string.Format(Resource.AppResource.General_OneMinuteAgo_txt, (int)diff.TotalMinutes);

                    return string.Format(Resource.AppResource.General_MinutesAgo_txt, (int)diff.TotalMinutes);
                }
                if ((int)diff.TotalSeconds > 0)
                {
                    if ((int)diff.TotalSeconds == 1)
                        return string.Format(Resource.AppResource.General_OneSecondAgo_txt, (int)diff.TotalSeconds);

                    return string.Format(Resource.AppResource.General_SecondsAgo_txt, (int)diff.TotalSeconds);
                }
            }
            // Future times give negative spans, and spans under one second give 0 in every unit,
            // so both end here with a dash.
            return "-";
        }

        /// <summary>
        /// Returns null because a relative age cannot be turned back into a timestamp.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
