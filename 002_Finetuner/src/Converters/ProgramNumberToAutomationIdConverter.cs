using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Builds a program button's automation id from its program number, e.g. LeftProgram2Button.
    /// </summary>
    public class ProgramNumberToAutomationIdConverter : IValueConverter
    {
        public string Prefix { get; set; } = string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{Prefix}Program{value}Button";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
