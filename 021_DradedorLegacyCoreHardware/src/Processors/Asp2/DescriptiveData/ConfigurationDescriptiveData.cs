/*
 * Holds one processor configuration record on top of the common block-root header fields, and
 * moves it to and from a SerializableDataBag keyed by small integers. The record has an identity
 * GUID, a name, two datalogging switches, a remote-control type and six remote-control feature
 * switches. Each field is a DataItem that pairs the value with a version tag; the value
 * constructor tags all fields V1 except the coil datalogging switch, which is tagged V2. The bag
 * constructor reads every key, and for a bag written at V1 it supplies false for the coil switch
 * instead of reading it. CreateSerializableDataBag writes the same keys back after the base
 * fields, and Deserialize turns a byte image into a bag and then into an instance.
 */
using System;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
using System.IO;
using Dradedor.Legacy.Core.Utility.Common.Crypto;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public class ConfigurationDescriptiveData : BlockRootDescriptiveData
    {

        /// <summary>
        /// Bag keys for each field. The numbers identify a field inside a stored image, so changing
        /// one makes existing images read into the wrong field.
        /// </summary>
        private static class Keys
        {
            public const ushort Identity = 0;
            public const ushort Name = 1;
            public const ushort DataloggingForProcessor = 4;
            public const ushort RemoteControlType = 5;
            public const ushort RemoteControlVolume = 6;
            public const ushort RemoteControlDefault = 7;
            public const ushort RemoteControlSensitivity = 8;
            public const ushort RemoteControlMicrophone = 9;
            public const ushort RemoteControlMtMix = 10;
            public const ushort RemoteControlTelecoil = 11;
            public const ushort DataloggingForCoil = 12;
        }

        /// <summary>
        /// Each field keeps its version tag next to the value so that CreateSerializableDataBag can
        /// write the tag back unchanged; the public properties expose only Value.
        /// </summary>
        private readonly DataItem<Guid> identityDataItem;
        private readonly DataItem<string> nameDataItem;
        private readonly DataItem<bool> dataloggingForProcessorDataItem;
        private readonly DataItem<bool> dataloggingForCoilDataItem;
        private readonly DataItem<RemoteControlType> remoteControlTypeDataItem;
        private readonly DataItem<bool> remoteControlVolumeDataItem;
        private readonly DataItem<bool> remoteControlDefaultDataItem;
        private readonly DataItem<bool> remoteControlSensitivityDataItem;
        private readonly DataItem<bool> remoteControlMicrophoneDataItem;
        private readonly DataItem<bool> remoteControlMtMixDataItem;
        private readonly DataItem<bool> remoteControlTelecoilDataItem;

        public ConfigurationDescriptiveData(
            string softwareProduct,
            string softwareVersion,
            DateTime creationTimestamp,
            DateTime modificationTimestamp,
            string hardwareProduct,
            string hardwareVersion,
            string hardwareSerialNumber,
            Guid identity,
            string name,
            bool dataloggingForProcessor,
            bool dataloggingForCoil,
            RemoteControlType remoteControlType,
            bool remoteControlVolume,
            bool remoteControlDefault,
            bool remoteControlSensitivity,
            bool remoteControlMicrophone,
            bool remoteControlMtMix,
            bool remoteControlTelecoil
            ) : base(DescriptiveDataType.AspStatus,
                softwareProduct,
                softwareVersion,
                creationTimestamp,
                modificationTimestamp,
                hardwareProduct,
                hardwareVersion,
                hardwareSerialNumber)
        {
            // The tags are fixed here: V1 for fields that a V1 bag carries, and V2 for the coil
            // datalogging switch, which a V1 bag does not carry.
            this.identityDataItem = (identity, DescriptiveDataVersion.V1);
            this.nameDataItem = (name, DescriptiveDataVersion.V1);
            this.dataloggingForProcessorDataItem = (dataloggingForProcessor, DescriptiveDataVersion.V1);
            this.dataloggingForCoilDataItem = (dataloggingForCoil, DescriptiveDataVersion.V2);
            this.remoteControlTypeDataItem = (remoteControlType, DescriptiveDataVersion.V1);
            this.remoteControlVolumeDataItem = (remoteControlVolume, DescriptiveDataVersion.V1);
            this.remoteControlDefaultDataItem = (remoteControlDefault, DescriptiveDataVersion.V1);
            this.remoteControlSensitivityDataItem = (remoteControlSensitivity, DescriptiveDataVersion.V1);
            this.remoteControlMicrophoneDataItem = (remoteControlMicrophone, DescriptiveDataVersion.V1);
            this.remoteControlMtMixDataItem = (remoteControlMtMix, DescriptiveDataVersion.V1);
            this.remoteControlTelecoilDataItem = (remoteControlTelecoil, DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Stays V2 for instances built from values. The bag constructor overwrites it with the
        /// version the bag was written at, so callers can tell a record read from a V1 image.
        /// </summary>
        public DescriptiveDataVersion SourceVersion { get; } = DescriptiveDataVersion.V2;

        public ConfigurationDescriptiveData(SerializableDataBag source) : base(source, DescriptiveDataType.AspStatus)
        {
            this.identityDataItem = source.GetGuidItem(Keys.Identity);
            // GetPrimitive returns (value, version byte). The cast on Item2 goes through
            // DescriptiveDataVersion's implicit byte conversion, which throws for a byte it has no
            // instance for.
            var text = source.GetPrimitive<string>(Keys.Name);
            this.nameDataItem = (text.Item1, (DescriptiveDataVersion)text.Item2);
            var datalogging = source.GetPrimitive<bool>(Keys.DataloggingForProcessor);
            this.dataloggingForProcessorDataItem = (datalogging.Item1, (DescriptiveDataVersion)datalogging.Item2);
            // The enum is stored as a single byte and mapped back through GetEnumItem.
            this.remoteControlTypeDataItem = source.GetEnumItem<RemoteControlType>(Keys.RemoteControlType);
            // One local is reused for all six remote-control switches. Each read replaces it
            // before its Value and Version are copied into the matching field.
            var remoteControl = source.GetPrimitive<bool>(Keys.RemoteControlVolume);
            this.remoteControlVolumeDataItem = (remoteControl.Item1, (DescriptiveDataVersion)remoteControl.Item2);
            remoteControl = source.GetPrimitive<bool>(Keys.RemoteControlDefault);
            this.remoteControlDefaultDataItem = (remoteControl.Item1, (DescriptiveDataVersion)remoteControl.Item2);
            remoteControl = source.GetPrimitive<bool>(Keys.RemoteControlSensitivity);
            this.remoteControlSensitivityDataItem = (remoteControl.Item1, (DescriptiveDataVersion)remoteControl.Item2);
            remoteControl = source.GetPrimitive<bool>(Keys.RemoteControlMicrophone);
            this.remoteControlMicrophoneDataItem = (remoteControl.Item1, (DescriptiveDataVersion)remoteControl.Item2);
            remoteControl = source.GetPrimitive<bool>(Keys.RemoteControlMtMix);
            this.remoteControlMtMixDataItem = (remoteControl.Item1, (DescriptiveDataVersion)remoteControl.Item2);
            remoteControl = source.GetPrimitive<bool>(Keys.RemoteControlTelecoil);
            this.remoteControlTelecoilDataItem = (remoteControl.Item1, (DescriptiveDataVersion)remoteControl.Item2);
            // A V1 bag has no DataloggingForCoil key, so the key is not read and the field gets
            // false tagged V2. CreateSerializableDataBag then writes that default, so saving a
            // record read from V1 adds the key.
            if (source.Version == DescriptiveDataVersion.V1)
                this.dataloggingForCoilDataItem = (false, DescriptiveDataVersion.V2);
            else
            {
                datalogging = source.GetPrimitive<bool>(Keys.DataloggingForCoil);
                this.dataloggingForCoilDataItem = (datalogging.Item1, (DescriptiveDataVersion)datalogging.Item2);
            }
            // Set last so the property reports the bag's format, for example V1 for a record read
            // from a V1 image, rather than the V2 default.
            SourceVersion = source.Version;
        }

        public Guid Identity => this.identityDataItem.Value;

        public string Name => this.nameDataItem.Value;

        public bool DataloggingForProcessor => this.dataloggingForProcessorDataItem.Value;

        public bool DataloggingForCoil => this.dataloggingForCoilDataItem.Value;

        public RemoteControlType RemoteControlType => this.remoteControlTypeDataItem.Value;

        public bool RemoteControlVolume => this.remoteControlVolumeDataItem.Value;

        public bool RemoteControlDefault => this.remoteControlDefaultDataItem.Value;

        public bool RemoteControlSensitivity => this.remoteControlSensitivityDataItem.Value;

        public bool RemoteControlMicrophone => this.remoteControlMicrophoneDataItem.Value;

        public bool RemoteControlMtMix => this.remoteControlMtMixDataItem.Value;

        public bool RemoteControlTelecoil => this.remoteControlTelecoilDataItem.Value;

        /// <summary>
        /// Wraps the image in a stream and lets DataBagBinarySerializer parse it with the
        /// verification key store. The instance is then built through the bag constructor, and the
        /// stream is disposed once construction finishes.
        /// </summary>
        public static new ConfigurationDescriptiveData Deserialize(byte[] image, Encryption encryption, IAsymmetricKeyStore verificationKeyStore)
        {
            using (MemoryStream input = new MemoryStream(image))
                return new ConfigurationDescriptiveData(DataBagBinarySerializer.Deserialize(input, verificationKeyStore));
        }

        /// <summary>
        /// This is the format the type writes. It is V2 because CreateSerializableDataBag always
        /// includes the coil datalogging key.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        public override SerializableDataBag CreateSerializableDataBag()
        {
            // Starts from the base bag, which holds the common header fields, and then adds this
            // type's items under their keys.
            SerializableDataBag serializableDataBag = base.CreateSerializableDataBag();
            serializableDataBag.AddItem(Keys.Identity, this.identityDataItem);
            // The name is cut to 50 text elements before it is stored. For example, a 60-element
            // name is stored as its first 50, and shorter names pass unchanged.
            serializableDataBag.AddItem(Keys.Name, this.nameDataItem, 50);
            serializableDataBag.AddItem(Keys.DataloggingForProcessor, this.dataloggingForProcessorDataItem);
            serializableDataBag.AddEnumItem(Keys.RemoteControlType, this.remoteControlTypeDataItem);
            serializableDataBag.AddItem(Keys.RemoteControlVolume, this.remoteControlVolumeDataItem);
            serializableDataBag.AddItem(Keys.RemoteControlDefault, this.remoteControlDefaultDataItem);
            serializableDataBag.AddItem(Keys.RemoteControlSensitivity, this.remoteControlSensitivityDataItem);
            serializableDataBag.AddItem(Keys.RemoteControlMicrophone, this.remoteControlMicrophoneDataItem);
            serializableDataBag.AddItem(Keys.RemoteControlMtMix, this.remoteControlMtMixDataItem);
            serializableDataBag.AddItem(Keys.RemoteControlTelecoil, this.remoteControlTelecoilDataItem);
            // Written for every instance, including records read from V1, where it carries the
            // false default.
            serializableDataBag.AddItem(Keys.DataloggingForCoil, this.dataloggingForCoilDataItem);
            return serializableDataBag;
        }
    }
}
