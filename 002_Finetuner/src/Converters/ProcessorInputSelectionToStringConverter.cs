/*
 * Maps a processor input selection to its localized display name, with None shown as an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class ProcessorInputSelectionToStringConverter : IValueConverter
    {
        /// <summary>
        /// The resource strings are read once, when the converter instance is built, so a language
        /// change afterwards is not reflected until a new instance is made.
        /// </summary>
        private readonly Dictionary<ProcessorInputSelection, string> inputSelectionToString = new Dictionary<ProcessorInputSelection, string>
        {
            { ProcessorInputSelection.None, string.Empty },
            { ProcessorInputSelection.Microphone, Resource.AppResource.RemoteControlPage_Microphone_txt },
            { ProcessorInputSelection.Telecoil, Resource.AppResource.RemoteControlPage_Telecoil_txt },
            { ProcessorInputSelection.TMMix, Resource.AppResource.RemoteControlPage_MTMix_txt }
        };


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ProcessorInputSelection processorInputSelection)) return string.Empty;

            // The indexer throws KeyNotFoundException for an enum value outside the four keys;
            // non-enum input has already returned empty before this point.
            return inputSelectionToString[processorInputSelection];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
