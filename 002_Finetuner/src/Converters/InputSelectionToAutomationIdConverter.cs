/*
 * Builds UI-test automation ids for input selection buttons from the bound input value plus the
 * PageName, Side and AddSelectedPrefix set on the converter. The pieces are joined in a fixed
 * order: page, side, "Input", input name, "Button", then an optional "Selected".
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
    public class InputSelectionToAutomationIdConverter : IValueConverter
    {
        /// <summary>
        /// An enum value missing from this map gives an empty name segment rather than failing.
        /// </summary>
        private readonly Dictionary<ProcessorInputSelection, string> inputSelectionToString = new Dictionary<ProcessorInputSelection, string>
        {
            { ProcessorInputSelection.None, "None" },
            { ProcessorInputSelection.Microphone, "Microphone" },
            { ProcessorInputSelection.Telecoil, "Telecoil" },
            { ProcessorInputSelection.TMMix, "MT-Mix" }
        };

        public string PageName { get; set; }

        /// <summary>
        /// true means Left, false means Right, and null leaves the side out.
        /// </summary>
        public bool? Side { get; set; }

        public bool AddSelectedPrefix { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            // A non-null value of another type throws on this unboxing cast.
            return GetAutomationId(Side, (ProcessorInputSelection)value);
        }

        private string GetAutomationId(bool? side, ProcessorInputSelection inputSelection)
        {
            // With PageName "Remote", Side true, Microphone and AddSelectedPrefix set, the id is
            // "RemoteLeftInputMicrophoneButtonSelected".
            return $"{PageName}{GetSide(side)}Input{GetInputSelectionString(inputSelection)}Button{(AddSelectedPrefix ? "Selected" : "")}";
        }

        private string GetSide(bool? side)
        {
            if (side.HasValue)
            {
                return side.Value ? "Left" : "Right";
            }
            return "";
        }

        private string GetInputSelectionString(ProcessorInputSelection inputSelection)
        {
            return inputSelectionToString.TryGetValue(inputSelection, out var value) ? value : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
