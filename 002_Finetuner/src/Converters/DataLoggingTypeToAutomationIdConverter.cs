/*
 * Builds a UI-test automation id from a data logging goal type by appending the AdditionalSuffix
 * set on the converter instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Finetuner.Models.Goal;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class DataLoggingTypeToAutomationIdConverter : IValueConverter
    {
        /// <summary>
        /// Set per converter instance; for example, "Label" makes AverageUsagePerDayInHours give
        /// "AverageUsageLabel".
        /// </summary>
        public string AdditionalSuffix { get; set; } = string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-type input and unlisted types return only the suffix, which is empty by default.
            if (!(value is DataLoggingType goalType)) return AdditionalSuffix;

            switch (goalType)
            {
                case DataLoggingType.AverageUsagePerDayInHours:
                    return $"AverageUsage{AdditionalSuffix}";
                case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return $"SpeechInNoise{AdditionalSuffix}";
                case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return $"SpeechInQuiet{AdditionalSuffix}";
            }
            return AdditionalSuffix;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
