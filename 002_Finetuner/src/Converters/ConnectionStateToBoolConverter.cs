/*
 * Maps a connection state to true only for Connected; Connecting, every other state and any
 * non-state input give false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class ConnectionStateToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ConnectionState connectionState)
            {
                if (connectionState == ConnectionState.Connected)
                    return true;
            }

            // This is also the result for null, because the type pattern fails on it.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
