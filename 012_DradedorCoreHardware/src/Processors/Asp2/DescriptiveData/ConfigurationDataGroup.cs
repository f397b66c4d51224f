/*
 * Maps a Configuration's identity, name, data-logging flags and remote-control settings to
 * versioned data items under fixed numeric keys, and back again. The public constructor captures
 * the values from a Configuration, and CreateDataBag writes them into a DataBag. CreateFromImage
 * parses a byte image through DataBagImageParser and the private constructor to recover them.
 * CreateConfiguration and CreateConfigurationDescriptionForDataLogging then rebuild domain objects
 * and can merge in a separately stored DCoilTDataGroup. The coil data-logging item exists only
 * from V2 on, so when it is absent a fallback rule derives it from the processor flag and the
 * DCoilT settings.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal class ConfigurationDataGroup : RootDataGroup
    {
        /// <summary>
        /// Guid of the configuration kept as raw bytes; CreateConfiguration turns them back with
        /// new Guid(byte[]), which needs exactly the 16 bytes that ToByteArray produces.
        /// </summary>
        private readonly DataItem<byte[]> identity;
        private readonly DataItem<string> name;
        private readonly DataItem<bool> dataLoggingForProcessor;
        /// <summary>
        /// Nullable because V1 images carry no such item; it stays null after reading one, and
        /// CreateDataBag then omits its key.
        /// </summary>
        private readonly DataItem<bool>? dataLoggingForCoil;
        private readonly DataItem<byte> remoteControlType;
        private readonly DataItem<bool> remoteControlVolume;
        private readonly DataItem<bool> remoteControlDefault;
        private readonly DataItem<bool> remoteControlSensitivity;
        private readonly DataItem<bool> remoteControlMicrophone;
        private readonly DataItem<bool> remoteControlMtMix;
        private readonly DataItem<bool> remoteControlTelecoil;

        /// <summary>
        /// Item keys within this group's data bag; the reading constructor looks items up by these
        /// same values, so a changed value no longer matches items in images written earlier.
        /// </summary>
        private static class Keys
        {
            public const UInt16 Identity = 0x0000;
            public const UInt16 Name = 0x0001;

            public const UInt16 DataLoggingForProcessor = 0x0004;

            public const UInt16 RemoteControlType = 0x0005;
            public const UInt16 RemoteControlVolume = 0x0006;
            public const UInt16 RemoteControlDefault = 0x0007;
            public const UInt16 RemoteControlSensitivity = 0x0008;
            public const UInt16 RemoteControlMicrophone = 0x0009;
            public const UInt16 RemoteControlMtMix = 0x000a;
            public const UInt16 RemoteControlTelecoil = 0x000b;

            public const UInt16 DataLoggingForCoil = 0x000c;
        }

        /// <summary>
        /// The base class receives the group type together with the last modifier and the creation
        /// and modification times of the configuration.
        /// </summary>
        public ConfigurationDataGroup(Configuration configuration, IAsymmetricKeyStore verificationKeyStore) : 
            base(DataGroupType.Configuration, configuration.LastModifiedBy, 
                configuration.CreationTime, configuration.LastModificationTime, 
                verificationKeyStore)
        {
            identity = (configuration.Identity.ToByteArray(), DescriptiveDataVersion.V1);
            // Truncate counts text elements, so a 60-element name keeps its first 50 and combined
            // characters are not split.
            name = (configuration.Name.Truncate(50), DescriptiveDataVersion.V1);

            dataLoggingForProcessor = (configuration.DataLogging.IsEnabledForProcessor, DescriptiveDataVersion.V1);
            // Tagged V2 while the other items carry V1, because it is the item added in the later
            // format; this constructor always sets it, unlike the reading one.
            dataLoggingForCoil = (configuration.DataLogging.IsEnabledForCoil, DescriptiveDataVersion.V2);

            remoteControlType = (configuration.RemoteControl.Type.ToByte(), DescriptiveDataVersion.V1);
            remoteControlVolume = (configuration.RemoteControl.IsVolumeCommandEnabled, DescriptiveDataVersion.V1);
            remoteControlDefault = (configuration.RemoteControl.IsDefaultsCommandEnabled, DescriptiveDataVersion.V1);
            remoteControlSensitivity = (configuration.RemoteControl.IsSensitivityCommandEnabled, DescriptiveDataVersion.V1);
            remoteControlMicrophone = (configuration.RemoteControl.IsMicrophoneCommandEnabled, DescriptiveDataVersion.V1);
            remoteControlMtMix = (configuration.RemoteControl.IsMicrophoneTelecoilMixCommandEnabled, DescriptiveDataVersion.V1);
            remoteControlTelecoil = (configuration.RemoteControl.IsTelecoilCommandEnabled, DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Restores each item together with the version stored for it, not the current one.
        /// </summary>
        private ConfigurationDataGroup(DataBag source, IAsymmetricKeyStore verificationKeyStore) :
            base(source, DataGroupType.Configuration, verificationKeyStore)
        {
            var id = source.GetPrimitive<byte[]>(Keys.Identity);
            identity = (id.value, id.version);

            var n = source.GetPrimitive<string>(Keys.Name);
            name = (n.value, n.version);

            var b = source.GetPrimitive<bool>(Keys.DataLoggingForProcessor);
            dataLoggingForProcessor = (b.value, b.version);

            var t = source.GetPrimitive<byte>(Keys.RemoteControlType);
            remoteControlType = (t.value, t.version);

            b = source.GetPrimitive<bool>(Keys.RemoteControlVolume);
            remoteControlVolume = (b.value, b.version);

            b = source.GetPrimitive<bool>(Keys.RemoteControlDefault);
            remoteControlDefault = (b.value, b.version);

            b = source.GetPrimitive<bool>(Keys.RemoteControlSensitivity);
            remoteControlSensitivity = (b.value, b.version);

            b = source.GetPrimitive<bool>(Keys.RemoteControlMicrophone);
            remoteControlMicrophone = (b.value, b.version);

            b = source.GetPrimitive<bool>(Keys.RemoteControlMtMix);
            remoteControlMtMix = (b.value, b.version);

            b = source.GetPrimitive<bool>(Keys.RemoteControlTelecoil);
            remoteControlTelecoil = (b.value, b.version);

            // Only bags written at a version other than V1 carry the coil item; for V1 the field
            // stays null and GetDataLoggingEnabledForCoil derives the setting instead.
            if (source.Version != DescriptiveDataVersion.V1)
            {
                b = source.GetPrimitive<bool>(Keys.DataLoggingForCoil);
                dataLoggingForCoil = (b.value, b.version);
            }
        }

        /// <summary>
        /// Parses the image with a DataBagImageParser built on the key store, then reads the items
        /// through the private constructor, which also hands the store to the base class.
        /// </summary>
        public static ConfigurationDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore)
        {
            var dataBag = new DataBagImageParser(verificationKeyStore).Parse(image);
            return new ConfigurationDataGroup(dataBag, verificationKeyStore);
        }

        public bool IsDataLoggingEnabledForProcessor => dataLoggingForProcessor.Value;

        /// <summary>
        /// Patient identity, programs and hardware come from the caller, and the DCoilT settings
        /// come from an optional separate group; only the remaining values come from this group's
        /// items.
        /// </summary>
        public Configuration CreateConfiguration(
            Optional<DCoilTDataGroup> dCoilTData,
            Guid patientIdentity,
            IReadOnlyDictionary<int, Program> programs,
            HardwareDescription hardware)
        {
            DCoilTConfiguration dCoilT = null;

            if (dCoilTData.HasValue)
            {
                dCoilT = dCoilTData.Value.CreateDCoilTConfiguration();
            }

            var remoteControl = CreateRemoteControlConfiguration(hardware);

            var dataLogging = new DataLoggingConfiguration(
                hardware, 
                dataLoggingForProcessor.Value, 
                GetDataLoggingEnabledForCoil(dCoilT));

            return new Configuration(new Guid(identity.Value),
                hardware,
                patientIdentity,
                name.Value,
                programs,
                dCoilT,
                remoteControl,
                dataLogging,
                CreateProductInformation(),
                CreationTimestamp.Value.ToDateTime(),
                ModificationTimestamp.Value.ToDateTime());
        }

        /// <summary>
        /// Builds only the creation time, the derived coil data-logging flag and the caller's
        /// program descriptions, sharing the coil rule with CreateConfiguration.
        /// </summary>
        public ConfigurationDescription CreateConfigurationDescriptionForDataLogging(
            IReadOnlyDictionary<int, ProgramDescription> programDescriptions,
            Optional<DCoilTDataGroup> dCoilTData)
        {
            DCoilTConfiguration dCoilT = null;

            if (dCoilTData.HasValue)
            {
                dCoilT = dCoilTData.Value.CreateDCoilTConfiguration();
            }

            return new ConfigurationDescription(
                CreationTimestamp.Value.ToDateTime(),
                GetDataLoggingEnabledForCoil(dCoilT),
                programDescriptions);
        }

        /// <summary>
        /// Prefers the stored coil flag. Without it (V1 images), the flag is true only when
        /// processor data logging is on and the DCoilT group enables power-off, the link LED or the
        /// status LED. For example, processor logging on with only the link LED enabled gives true,
        /// processor logging off gives false whatever the LEDs are, and a missing DCoilT group
        /// gives false.
        /// </summary>
        private bool GetDataLoggingEnabledForCoil(DCoilTConfiguration dCoilT)
        {
            var dataLoggingEnabledForCoil = false;

            if (dataLoggingForCoil.HasValue)
            {
                dataLoggingEnabledForCoil = dataLoggingForCoil.Value.Value;
            }
            else if (dCoilT != null)
            {
                // PM+15010: Strategy for retrieving DataLoggingForCoil setting when dataLoggingForCoil is not available.
                dataLoggingEnabledForCoil =
                    dataLoggingForProcessor.Value &&
                    (dCoilT.IsPowerOffEnabled || dCoilT.IsLinkLedEnabled || dCoilT.IsStatusLedEnabled);
            }

            return dataLoggingEnabledForCoil;
        }

        /// <summary>
        /// Opus4 gets the type and all six command flags, while Button3 gets only the type plus the
        /// defaults, volume and sensitivity flags, so the microphone, telecoil and mix items are
        /// ignored for it. Opus4 is tested first, and any other processor raises ArgumentException
        /// naming the hardware parameter.
        /// </summary>
        private RemoteControlConfiguration CreateRemoteControlConfiguration(HardwareDescription hardware)
        {
            if (hardware.Processor.IsOpus4)
            {
                return RemoteControlConfiguration.CreateForOpus4(
                    hardware,
                    remoteControlType.Value.ToEnum<RemoteControlType>(),
                    remoteControlDefault.Value,
                    remoteControlVolume.Value,
                    remoteControlSensitivity.Value,
                    remoteControlMicrophone.Value,
                    remoteControlTelecoil.Value,
                    remoteControlMtMix.Value);
            }

            if (hardware.Processor.IsButton3)
            {
                return RemoteControlConfiguration.CreateForButton3(
                    hardware,
                    remoteControlType.Value.ToEnum<RemoteControlType>(),
                    remoteControlDefault.Value,
                    remoteControlVolume.Value,
                    remoteControlSensitivity.Value);
            }

            throw new ArgumentException(
                String.Format(
                    "Processor type ({0}) is not suitable for creating remote control configuration.",
                    hardware.Processor.Type), 
                "hardware");
        }

        /// <summary>
        /// Format version reported to the base class; the reading constructor checks a bag's
        /// version to decide whether the coil item is present.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        /// <summary>
        /// Starts from the bag the base class fills with its common data, then adds the items. The
        /// nullable AddDataItem overload writes the coil item only when it holds a value, so a
        /// group read from a V1 image is written back without it.
        /// </summary>
        protected override DataBag CreateDataBag()
        {
            var dataBag = base.CreateDataBag();

            dataBag.AddDataItem(Keys.Identity, identity);
            dataBag.AddDataItem(Keys.Name, name);
            dataBag.AddDataItem(Keys.DataLoggingForProcessor, dataLoggingForProcessor);
            dataBag.AddDataItem(Keys.RemoteControlType, remoteControlType);
            dataBag.AddDataItem(Keys.RemoteControlVolume, remoteControlVolume);
            dataBag.AddDataItem(Keys.RemoteControlDefault, remoteControlDefault);
            dataBag.AddDataItem(Keys.RemoteControlSensitivity, remoteControlSensitivity);
            dataBag.AddDataItem(Keys.RemoteControlMicrophone, remoteControlMicrophone);
            dataBag.AddDataItem(Keys.RemoteControlMtMix, remoteControlMtMix);
            dataBag.AddDataItem(Keys.RemoteControlTelecoil, remoteControlTelecoil);
            dataBag.AddDataItem(Keys.DataLoggingForCoil, dataLoggingForCoil);

            return dataBag;
        }
    }
}
