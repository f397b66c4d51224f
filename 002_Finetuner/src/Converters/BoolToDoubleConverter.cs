using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Maps true to TrueValue and anything else to FalseValue.
    /// </summary>
    public class BoolToDoubleConverter : IValueConverter
    {
        /// <summary>
        /// By default true maps to 1 and false to 0.
        /// </summary>
        public double TrueValue { get; set; } = 1d;

        public double FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value gives FalseValue.
            return value is bool b && b ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
