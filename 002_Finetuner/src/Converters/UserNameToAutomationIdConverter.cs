using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Builds an automation id from a user's name (spaces dropped) and AdditionalSuffix.
    /// </summary>
    public class UserNameToAutomationIdConverter : IValueConverter
    {
        public string AdditionalSuffix { get; set; } = string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value?.ToString() ?? string.Empty).Replace(" ", string.Empty) + AdditionalSuffix;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
