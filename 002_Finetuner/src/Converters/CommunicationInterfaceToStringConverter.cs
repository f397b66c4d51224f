/*
 * Builds a comma-separated display label from the connection types set in a flags value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Finetuner.Resource;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class CommunicationInterfaceToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-enum input and NotDefined both give an empty label.
            if (!(value is Configuration.CommunicationInterface.CommunicationInterface communicationInterface))
                return string.Empty;

            if (communicationInterface == Configuration.CommunicationInterface.CommunicationInterface.NotDefined)
                return string.Empty;

            var result = string.Empty;
            // Each flag is tested separately, so a value with both gives the Bluetooth text, then
            // ", ", then the CompanyResources name; a value with neither stays empty.
            if (communicationInterface.HasFlag(Configuration.CommunicationInterface.CommunicationInterface.BluetoothLe))
                result = AppResource.General_ConnectionType_Bluetooth_txt;

            // The separator is added only when the Bluetooth text is already in result.
            if (communicationInterface.HasFlag(Configuration.CommunicationInterface.CommunicationInterface.WirelessRelay))
                result = string.IsNullOrEmpty(result) ? CompanyResources.Company_Name_AudioLink : result + ", " + CompanyResources.Company_Name_AudioLink;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
