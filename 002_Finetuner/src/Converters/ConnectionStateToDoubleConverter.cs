/*
 * Maps a connection state to an opacity: nearly opaque when Connected, and faded for every other
 * state or input.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class ConnectionStateToDoubleConverter : IValueConverter
    {
        /// <summary>
        /// Connected items are drawn at 0.98 rather than 1, and everything else is dimmed to 0.3.
        /// </summary>
        private const double connectedOpacity = 0.98;
        private const double disconnectedOpacity = 0.3;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ConnectionState connectionState)
            {
                if (connectionState == ConnectionState.Connected)
                    return connectedOpacity;
            }

            // Connecting counts as disconnected here, so it is faded too.
            return disconnectedOpacity;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
