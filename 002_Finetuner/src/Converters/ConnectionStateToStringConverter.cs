/*
 * Turns a connection state into localized status text: connected, connecting, or disconnected for
 * anything else.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class ConnectionStateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ConnectionState connectionState)
            {
                if (connectionState == ConnectionState.Connected)
                    return Resource.AppResource.General_Connected_txt;
                if (connectionState == ConnectionState.Connecting)
                    return Resource.AppResource.General_Connecting_txt;
            }
            // Null, non-state values and every state besides Connected and Connecting fall through
            // to the disconnected text.
            return Resource.AppResource.General_Disconnected_txt;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
