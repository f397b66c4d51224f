/*
 * Gives a grid column spacing of 10 when the bound bool says the layout is stacked, and 0 when it
 * is not.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    internal class ColumnSpacingConverter : IValueConverter
    {
        private double ColumnSpacing = 10;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool stacked)) return null;

            // Both branches are double, so 0 comes back as 0.0; a non-bool returns null earlier.
            return stacked ? ColumnSpacing : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
