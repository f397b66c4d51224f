/*
 * Client model of a medical device: identity, naming, side, connection state, icon, settings,
 * programs and inputs, mostly with change notification. It converts to the backend MedicalDevice
 * DTO, embedding itself as JSON. It deep-copies its child objects in Clone, compares identity by
 * serial number and type, and picks a default icon from its device type.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Finetuner.Configuration.CommunicationInterface;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Welsarex.Asgard.Backend.Models.DTO;
using Finetuner.Services.Hardware.Descriptor;
using Newtonsoft.Json;
using Side = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side;

namespace Finetuner.Models
{
    public class MedicalDevice : BaseDataObject, ICloneable<MedicalDevice>
    {
        private string serialNumber;
        private long id;
        private long ownerId;
        private string commercialName;
        private string name;
        private Side side;
        private ConnectionState status;
        private string owner;
        /// <summary>
        /// Starts as the same fallback icon that GetDefaultIcon returns for unrecognised types.
        /// </summary>
        private string icon = "UnknownDevice.png";
        private MedicalDeviceSettings medicalDeviceSettings;
        private ObservableCollection<Program> programs = new ObservableCollection<Program>();
        private ObservableCollection<Input> inputs = new ObservableCollection<Input>();

        public string SerialNumber
        {
            get => serialNumber;
            set => SetObservableProperty(ref serialNumber, value, nameof(SerialNumber));
        }

        public long Id
        {
            get => id;
            set => SetObservableProperty(ref id, value, nameof(Id));
        }

        public long OwnerId
        {
            get => ownerId;
            set => SetObservableProperty(ref ownerId, value, nameof(OwnerId));
        }

        public Guid ProcessorPatientId { get; set; }

        /// <summary>
        /// Name received from the backend.
        /// </summary>
        public string CommercialName
        {
            get => commercialName;
            set => SetObservableProperty(ref commercialName, value, nameof(CommercialName));
        }

        /// <summary>
        /// Name given by the user.
        /// </summary>
        public string Name
        {
            get => name;
            set => SetObservableProperty(ref name, value, nameof(Name));
        }

        public Side Side
        {
            get => side;
            set => SetObservableProperty(ref side, value, nameof(Side));
        }

        public ConnectionState Status
        {
            get => status;
            set => SetObservableProperty(ref status, value, nameof(Status));
        }

        public MedicalDeviceType Type { get; set; }

        public string Descriptor { get; set; }

        /// <summary>
        /// Recomputed from Descriptor on every read, so it follows Descriptor changes but has no
        /// change notification of its own; FinetunerUser.GetProcessors filters on it.
        /// </summary>
        public CommunicationInterface CommunicationInterfaces => MedicalDeviceDescriptorUtil.GetSupportedCommunicationInterface(Descriptor);

        public string Owner
        {
            get => owner;
            set => SetObservableProperty(ref owner, value, nameof(Owner));
        }

        public string Icon
        {
            get => icon;
            set => SetObservableProperty(ref icon, value, nameof(Icon));
        }

        public MedicalDeviceSettings MedicalDeviceSettings
        {
            get => medicalDeviceSettings;
            set => SetObservableProperty(ref medicalDeviceSettings, value, nameof(MedicalDeviceSettings));
        }

        public ObservableCollection<Program> Programs
        {
            get => programs;
            set => SetObservableProperty(ref programs, value, nameof(Programs));
        }

        public ObservableCollection<Input> Inputs
        {
            get => inputs;
            set => SetObservableProperty(ref inputs, value, nameof(Inputs));
        }

        #region Implementation of ICloneable<MedicalDevice>

        /// <summary>
        /// cloneType is not consulted: inputs, programs and settings are always cloned with
        /// CloneType.Deep into fresh collections, while the remaining fields come from
        /// MemberwiseClone. MedicalDeviceSettings must be set, since its Clone is called directly.
        /// </summary>
        public MedicalDevice Clone(CloneType cloneType)
        {
            var clone = (MedicalDevice)MemberwiseClone();
            clone.Inputs = new ObservableCollection<Input>();
            foreach (var input in Inputs)
                clone.Inputs.Add(input.Clone(CloneType.Deep));

            clone.Programs = new ObservableCollection<Program>();
            foreach (var program in Programs)
                clone.Programs.Add(program.Clone(CloneType.Deep));

            clone.MedicalDeviceSettings = medicalDeviceSettings.Clone(CloneType.Deep);
            return clone;
        }

        #endregion

        /// <summary>
        /// Defaults for a device with no processor details; ToBackendMedicalDevice converts the
        /// type and implant enums for the DTO.
        /// </summary>
        public ProcessorType ProcessorType { get; set; } = Models.ProcessorType.None;
        public string ProcessorImplantSerialNumber { get; set; } = string.Empty;
        public ImplantType ProcessorImplantType { get; set; } = ImplantType.None;

        public Welsarex.Asgard.Backend.Models.DTO.MedicalDevice ToBackendMedicalDevice()
        {
            // The serial number fills both the serial and model number fields, and Name falls back
            // to CommercialName when null or empty. Configuration is this whole object serialized
            // by Json.NET. Its public properties therefore land in that string, including
            // Programs, Inputs, settings and the computed CommunicationInterfaces.
            var medicalDevice = new Welsarex.Asgard.Backend.Models.DTO.MedicalDevice
            {
                Id = Id,
                DeviceUserId = OwnerId,
                DeviceType = ProcessorTypeConverter.ToBackendMedicalDeviceType(Type, ProcessorType),
                SerialNumber = serialNumber,
                ModelNumber = serialNumber,
                Name = string.IsNullOrEmpty(Name) ? CommercialName : Name,
                Description = string.Empty,
                ProcessorPatientId = ProcessorPatientId,
                ProcessorImplantType = ImplantTypeConverter.ToBackendProcessorImplantType(ProcessorImplantType),
                ProcessorImplantSerial = ProcessorImplantSerialNumber,
                Configuration = JsonConvert.SerializeObject(this)
            };
            return medicalDevice;
        }

        /// <summary>
        /// Two distinct objects count as the same device when serial number, device type and
        /// processor type all match, regardless of name, id or status; device must be non-null.
        /// </summary>
        public bool IsIdentityEqual(MedicalDevice device)
        {
            if (ReferenceEquals(this, device))
                return true;
            return SerialNumber == device.SerialNumber && Type == device.Type && ProcessorType == device.ProcessorType;
        }

        public string GetDefaultIcon()
        {
            // Processors get an icon from ProcessorIconMapper by processor type and side,
            // AudioLink has a fixed file, and any other type falls back to the unknown-device
            // icon.
            switch (Type)
            {
                case MedicalDeviceType.AudioLink:
                    return "AudioLink.png";
                case MedicalDeviceType.Processor:
                    return ProcessorIconMapper.MapToIcon(ProcessorType, Side);
                default:
                    return "UnknownDevice.png";
            }
        }

        public void SetIconToDefault()
        {
            // Replaces any icon set earlier and goes through the Icon setter, so bound views see
            // it like any other change.
            Icon = GetDefaultIcon();
        }
    }
}
