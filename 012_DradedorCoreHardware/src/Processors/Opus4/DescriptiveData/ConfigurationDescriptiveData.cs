/*
 * Holds a configuration record on top of the common root block fields: an identity, a name, two
 * lists of GUIDs, a datalogging flag, a remote-control type and six remote-control flags. The
 * public constructor builds it from values. Deserialize turns a byte image into a
 * SerializableDataBag and hands it to the internal constructor, which reads each field by key.
 * CreateSerializableDataBag writes the same fields back after the base entries. The Keys numbers
 * tie the read and write paths together.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dradedor.Core.Hardware.Common;
    using Dradedor.Core.Hardware.Processors.DescriptiveData;

    #endregion Using Directives

    /// <summary>
    /// Configuration block made of scalar settings, two GUID lists and remote-control flags; the
    /// base class carries the software, hardware and timestamp fields.
    /// </summary>
    public class ConfigurationDescriptiveData : BlockRootDescriptiveData
    {
        /// <summary>
        /// Fixes the type as Configuration and the version as V1; the caller supplies only the
        /// header strings, timestamps and configuration values.
        /// </summary>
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
            IEnumerable<Guid> bankFittingMaps,
            IEnumerable<Guid> bankAsmConfigurations,
            bool datalogging,
            RemoteControlType remoteControlType,
            bool remoteControlVolume,
            bool remoteControlDefault,
            bool remoteControlSensitivity,
            bool remoteControlMicrophone,
            bool remoteControlMtMix,
            bool remoteControlTelecoil)
                : base(
                    DescriptiveDataType.Configuration,
                    DescriptiveDataVersion.V1,
                    softwareProduct,
                    softwareVersion,
                    creationTimestamp,
                    modificationTimestamp,
                    hardwareProduct,
                    hardwareVersion,
                    hardwareSerialNumber)
        {
            this.Identity = identity;
            this.Name = name;
            // Each list is copied into a new array with ToArray, so later changes to the caller's
            // collection do not reach this object; a null argument stays null, and the matching
            // property then returns null.
            this.bankFittingMaps = bankFittingMaps == null ? null : bankFittingMaps.ToArray();
            this.bankAsmConfigurations = bankAsmConfigurations == null ? null : bankAsmConfigurations.ToArray();
            this.Datalogging = datalogging;
            this.RemoteControlType = remoteControlType;
            this.RemoteControlVolume = remoteControlVolume;
            this.RemoteControlDefault = remoteControlDefault;
            this.RemoteControlSensitivity = remoteControlSensitivity;
            this.RemoteControlMicrophone = remoteControlMicrophone;
            this.RemoteControlMtMix = remoteControlMtMix;
            this.RemoteControlTelecoil = remoteControlTelecoil;
        }

        /// <summary>
        /// Rebuilds the instance from a bag; the base constructor handles the common fields, then
        /// the fields here are filled by key.
        /// </summary>
        internal ConfigurationDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.Configuration)
        {
            // Only version 1 is read; any other version number throws NotSupportedException.
            switch (source.Version)
            {
                case 1:
                    // Readonly fields may be passed by ref here because C# allows it inside a
                    // constructor of the declaring type.
                    source.CopyPrimitive(Keys.Identity, ref this.Identity);
                    source.CopyPrimitive(Keys.Name, ref this.Name);
                    source.CopyPrimitive(Keys.BankFittingMaps, ref this.bankFittingMaps);
                    source.CopyPrimitive(Keys.BankAsmConfigurations, ref this.bankAsmConfigurations);
                    source.CopyPrimitive(Keys.Datalogging, ref this.Datalogging);
                    // The remote-control type is stored as a primitive and turned back into the
                    // enum by CopyPrimitiveToEnum, while the write side hands the enum straight to
                    // AddPrimitive.
                    source.CopyPrimitiveToEnum(Keys.RemoteControlType, ref this.RemoteControlType);
                    source.CopyPrimitive(Keys.RemoteControlVolume, ref this.RemoteControlVolume);
                    source.CopyPrimitive(Keys.RemoteControlDefault, ref this.RemoteControlDefault);
                    source.CopyPrimitive(Keys.RemoteControlSensitivity, ref this.RemoteControlSensitivity);
                    source.CopyPrimitive(Keys.RemoteControlMicrophone, ref this.RemoteControlMicrophone);
                    source.CopyPrimitive(Keys.RemoteControlMtMix, ref this.RemoteControlMtMix);
                    source.CopyPrimitive(Keys.RemoteControlTelecoil, ref this.RemoteControlTelecoil);
                    break;

                default:
                    throw new NotSupportedException("Descriptive data version not supported.");
            }
        }

        /// <summary>
        /// Identity and Name are readonly, but the flags below are plain public fields that callers
        /// may change after construction; CreateSerializableDataBag writes whatever values they
        /// hold at that moment.
        /// </summary>
        public readonly Guid Identity;
        public readonly string Name;
        public bool Datalogging;
        public RemoteControlType RemoteControlType;
        public bool RemoteControlVolume;
        public bool RemoteControlDefault;
        public bool RemoteControlSensitivity;
        public bool RemoteControlMicrophone;
        public bool RemoteControlMtMix;
        public bool RemoteControlTelecoil;

        private readonly Guid[] bankFittingMaps;
        private readonly Guid[] bankAsmConfigurations;

        /// <summary>
        /// Returns the array built in the constructor or read from the bag, or null when none was
        /// given.
        /// </summary>
        public IReadOnlyList<Guid> BankFittingMaps
        {
            get { return this.bankFittingMaps; }
        }

        public IReadOnlyList<Guid> BankAsmConfigurations
        {
            get { return this.bankAsmConfigurations; }
        }

        /// <summary>
        /// The stream wraps the bytes, DataBagBinarySerializer turns them into a bag, and the bag
        /// constructor fills the fields; the stream is disposed once the object exists.
        /// </summary>
        public static ConfigurationDescriptiveData Deserialize(byte[] image)
        {
            using (var stream = new System.IO.MemoryStream(image))
            {
                return new ConfigurationDescriptiveData(new DataBagBinarySerializer().Deserialize(stream));
            }
        }

        internal override SerializableDataBag CreateSerializableDataBag()
        {
            // Base entries go in first, then this type's entries, each under its Keys number.
            var serializableDataBag = base.CreateSerializableDataBag();
            serializableDataBag.AddPrimitive(Keys.Identity, this.Identity);
            // Name is the only entry here given an extra argument, 50.
            serializableDataBag.AddPrimitive(Keys.Name, this.Name, 50);
            serializableDataBag.AddPrimitive(Keys.BankFittingMaps, this.bankFittingMaps);
            serializableDataBag.AddPrimitive(Keys.BankAsmConfigurations, this.bankAsmConfigurations);
            serializableDataBag.AddPrimitive(Keys.Datalogging, this.Datalogging);
            serializableDataBag.AddPrimitive(Keys.RemoteControlType, this.RemoteControlType);
            serializableDataBag.AddPrimitive(Keys.RemoteControlVolume, this.RemoteControlVolume);
            serializableDataBag.AddPrimitive(Keys.RemoteControlDefault, this.RemoteControlDefault);
            serializableDataBag.AddPrimitive(Keys.RemoteControlSensitivity, this.RemoteControlSensitivity);
            serializableDataBag.AddPrimitive(Keys.RemoteControlMicrophone, this.RemoteControlMicrophone);
            serializableDataBag.AddPrimitive(Keys.RemoteControlMtMix, this.RemoteControlMtMix);
            serializableDataBag.AddPrimitive(Keys.RemoteControlTelecoil, this.RemoteControlTelecoil);
            return serializableDataBag;
        }

        /// <summary>
        /// Key numbers shared by the read and write paths; renumbering one breaks reading of images
        /// written under the old number.
        /// </summary>
        private static class Keys
        {
            public const ushort Identity = 0;
            public const ushort Name = 1;
            public const ushort BankFittingMaps = 2;
            public const ushort BankAsmConfigurations = 3;
            public const ushort Datalogging = 4;
            public const ushort RemoteControlType = 5;
            public const ushort RemoteControlVolume = 6;
            public const ushort RemoteControlDefault = 7;
            public const ushort RemoteControlSensitivity = 8;
            public const ushort RemoteControlMicrophone = 9;
            public const ushort RemoteControlMtMix = 10;
            public const ushort RemoteControlTelecoil = 11;
        }
    }
}
