/*
 * Picks a battery image resource name for a level from 0 to 100. The level is rounded down to a
 * multiple of ten, except that levels below ten round up.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class BatteryLevelToImage : IValueConverter
    {
        private const int divisionSize = 10;
        private const string prefix = "Battery";

        private const string defaultValue = "BatteryNoInfo";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-doubles give the no-info image, and so do levels outside 0 to 100 after
            // truncation.
            if (!(value is double batteryLevel))
                return defaultValue;

            var level = (int)batteryLevel;
            if (level < 0 || level > 100)
                return defaultValue;

            var groupValue = level / divisionSize;
            var modValue = level % divisionSize;

            // Levels 1 to 9 round up to Battery10, leaving Battery0 for exactly 0 only; elsewhere
            // 37 gives Battery30 and 100 gives Battery100.
            if (groupValue == 0)
            {
                if (modValue == 0)
                    return $"{prefix}{groupValue * divisionSize}";
                else
                    return $"{prefix}{(groupValue + 1) * divisionSize}";
            }
            return $"{prefix}{(groupValue) * divisionSize}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
