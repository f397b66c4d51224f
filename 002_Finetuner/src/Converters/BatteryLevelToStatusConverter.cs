/*
 * Formats a battery level as status text: a dash for zero, a low-battery message up to 15, and
 * otherwise a whole percentage.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class BatteryLevelToStatusConverter : IValueConverter
    {
        private const int batteryLowThreshold = 15;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double batteryLevel)
            {
                if (batteryLevel == 0) return "-";

                if (batteryLevel <= batteryLowThreshold)
                    return Resource.AppResource.General_LowBattery_ext;
            }
            // Reached for doubles above 15 and for any non-double; Convert.ToInt32 rounds to the
            // nearest whole number, so 57.6 shows as 58%.
            return System.Convert.ToInt32(value) + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
