using System;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Gives a star column width for true and a zero width for false, hiding the column.
    /// </summary>
    public class BoolToGridWithConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? GridLength.Star : new GridLength(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
