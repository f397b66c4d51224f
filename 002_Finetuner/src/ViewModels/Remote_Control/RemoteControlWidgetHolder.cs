/*
 * Wraps one remote control widget type for the customize list. It pairs the type with its display
 * text and with a selection number that the customize view model assigns and clears.
 */
using System.Collections.Generic;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Models;
using Finetuner.Resource;

namespace Finetuner.ViewModels.Remote_Control
{
    public class RemoteControlWidgetHolder : BaseDataObject
    {
        /// <summary>
        /// One entry for each widget type shown in the customize list. The constructor's indexer
        /// throws KeyNotFoundException for any type missing from this dictionary.
        /// </summary>
        private static IDictionary<RemoteControlWidgetType, string> widgetToName
            = new Dictionary<RemoteControlWidgetType, string>()
        {
            { RemoteControlWidgetType.Volume, AppResource.RemoteControlPage_Volume_txt },
            { RemoteControlWidgetType.Sensitivity, AppResource.RemoteControlPage_Sensitivity_txt },
            { RemoteControlWidgetType.SetToDefaults, AppResource.RemoteControlPage_RestoreDefaults_txt },
            { RemoteControlWidgetType.Programs, AppResource.RemoteControlPage_Program_txt },
            { RemoteControlWidgetType.Inputs, AppResource.RemoteControlPage_Input_txt },
            { RemoteControlWidgetType.MicrophoneMonitor, AppResource.RemoteControlPage_MicMonitor_txt },
            { RemoteControlWidgetType.AudioStreaming, AppResource.RemoteControlPage_Streaming_txt },
        };

        public string Text { get; }
        public RemoteControlWidgetType Type { get; }

        /// <summary>
        /// -1 means unselected. Positive values give the widget's position in the new order,
        /// starting at 1.
        /// </summary>
        private int number = -1;

        public int Number
        {
            get => number;
            set => SetObservableProperty(ref number, value);
        }

        public RemoteControlWidgetHolder(RemoteControlWidgetType type)
        {
            Text = widgetToName[type];
            Type = type;
        }
    }
}
