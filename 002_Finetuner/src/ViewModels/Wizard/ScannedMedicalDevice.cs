using System.Collections.ObjectModel;
using Finetuner.Abstractions;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Hardware;
using Finetuner.Services.Navigation;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Xamarin.Forms;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Finetuner.Services.DataStorage;
using Finetuner.Services.Hardware.Demo;
using Finetuner.Views.Wizard;
using Welsarex.Core;

namespace Finetuner.ViewModels.Wizard
{
    /// <summary>
    /// Title and description of one hint shown when scanning has trouble finding a device.
    /// </summary>
    public class ScanningTroubleshootMessage
    {
        public string MessageTitle { get; set; }

        public string MessageDescription { get; set; }
    }

    /// <summary>
    /// A MedicalDevice with scan-time display state. The extra properties carry JsonIgnore so they
    /// stay out of the serialized device.
    /// </summary>
    public class ScannedMedicalDevice : MedicalDevice
    {
        private string processorId;

        private string audioLinkId;

        private string statusIcon;

        private string descriptionLine;

        private ObservableCollection<ScanningTroubleshootMessage> troubleshootMessages =
            new ObservableCollection<ScanningTroubleshootMessage>();

        [Newtonsoft.Json.JsonIgnore]
        public string ProcessorId
        {
            get => processorId;
            set => SetObservableProperty(ref processorId, value);
        }

        [Newtonsoft.Json.JsonIgnore]
        public string AudioLinkId
        {
            get => audioLinkId;
            set => SetObservableProperty(ref audioLinkId, value);
        }

        [Newtonsoft.Json.JsonIgnore]
        public string StatusIcon
        {
            get => statusIcon;
            set => SetObservableProperty(ref statusIcon, value);
        }

        [Newtonsoft.Json.JsonIgnore]
        public string DescriptionLine
        {
            get => descriptionLine;
            set => SetObservableProperty(ref descriptionLine, value);
        }

        [Newtonsoft.Json.JsonIgnore]
        public ObservableCollection<ScanningTroubleshootMessage> TroubleshootMessages
        {
            get => troubleshootMessages;
            set => SetObservableProperty(ref troubleshootMessages, value);
        }

        /// <summary>
        /// This is a plain auto-property, so changing it raises no property-changed notification,
        /// unlike the properties above.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public bool ReadSuccessfully { get; set; }
    }
}
