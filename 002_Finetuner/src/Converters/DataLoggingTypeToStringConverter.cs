/*
 * Maps a data logging goal type to its localized goal-setting label; only the three per-day
 * average types have text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Finetuner.Models.Goal;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class DataLoggingTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-type input and any other enum value give an empty string rather than throwing,
            // so a binding without a goal type shows nothing.
            if (value is DataLoggingType goalType)
            {
                switch (goalType)
                {
                    case DataLoggingType.AverageUsagePerDayInHours:
                        // Average usage is labeled with the processor-usage resource.
                        return Resource.AppResource.StatisticsPage_Goal_Set_ProcessorUsage_txt;
                    case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                        return Resource.AppResource.StatisticsPage_Goal_Set_SpeechInNoise_txt;
                    case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                        return Resource.AppResource.StatisticsPage_Goal_Set_SpeechInQuiet_txt;
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
