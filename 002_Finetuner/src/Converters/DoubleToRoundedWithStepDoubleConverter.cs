/*
 * Snaps a double to the nearest multiple of StepValue, then rounds it to one decimal.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class DoubleToRoundedWithStepDoubleConverter : IValueConverter
    {
        public double StepValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-doubles give 0.
            if (!(value is double doubleValue))
                return 0d;

            var result = doubleValue;
            // A zero step skips the snapping and avoids a division by zero.
            if (!StepValue.Equals(0))
            {
                // Midpoints go away from zero: with step 0.5, 7.25 is 14.5 steps, which rounds to
                // 15, giving 7.5.
                result = Math.Round(doubleValue / StepValue, MidpointRounding.AwayFromZero) * StepValue;
            }
            return Math.Round(result, 1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
