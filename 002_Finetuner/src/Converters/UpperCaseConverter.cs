using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Upper-cases the value's text.
    /// </summary>
    public class UpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Upper-cased by the binding's culture rules. Null stays null.
            return value?.ToString().ToUpper(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
