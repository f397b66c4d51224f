using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Builds an automation id from a goal-history time filter value and AdditionalSuffix.
    /// </summary>
    public class WhenToAutomationIdConverter : IValueConverter
    {
        public string AdditionalSuffix { get; set; } = string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value + AdditionalSuffix;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
