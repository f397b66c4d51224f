/*
 * Abstract base for descriptive data groups. It holds who created the data (software and hardware
 * name, version and serial number) and creation and modification timestamps, all as versioned
 * string items, along with the key stores used to build an image. A group is built either from
 * values, with every item stamped V1, or from a parsed DataBag whose TypeId must match the
 * expected group type. Subclasses supply Version and extend CreateDataBag. GenerateImage passes
 * the resulting bag to a DataBagImageGenerator, which is given the encryption store when one is
 * set.
 */
using System;
using System.Globalization;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal abstract class RootDataGroup
    {
        /// <summary>
        /// Keys 10001 to 10007 are shared by every subclass, so subclass item keys must lie outside
        /// this range.
        /// </summary>
        private static class Keys
        {
            public const ushort SoftwareProduct = 10001;
            public const ushort SoftwareVersion = 10002;
            public const ushort CreationTimestamp = 10003;
            public const ushort ModificationTimestamp = 10004;
            public const ushort HardwareProduct = 10005;
            public const ushort HardwareVersion = 10006;
            public const ushort HardwareSerialNumber = 10007;
        }

        /// <summary>
        /// Written as the bag TypeId (cast to short) by CreateDataBag and compared against that
        /// TypeId when reading from a bag.
        /// </summary>
        protected readonly DataGroupType Type;
        protected readonly IAsymmetricKeyStore verificationKeyStore;
        /// <summary>
        /// Set from the encryption store argument on both construction paths; GenerateImage chooses
        /// its generator by this value's HasValue.
        /// </summary>
        private readonly Optional<IKeyStore> encryptionKeyStore;

        private readonly DataItem<string> softwareProduct;
        private readonly DataItem<string> softwareVersion;
        protected readonly DataItem<string> CreationTimestamp;
        protected readonly DataItem<string> ModificationTimestamp;
        private readonly DataItem<string> hardwareProduct;
        private readonly DataItem<string> hardwareVersion;
        private readonly DataItem<string> hardwareSerialNumber;

        /// <summary>
        /// Chains with a null encryption store.
        /// </summary>
        protected RootDataGroup(DataGroupType type, ProductInformation creator, DateTime creationTimestamp, DateTime modificationTimestamp, IAsymmetricKeyStore verificationKeyStore)
            : this(type, creator, creationTimestamp, modificationTimestamp, verificationKeyStore, null)
        {
        }

        protected RootDataGroup(DataGroupType type, ProductInformation creator, DateTime creationTimestamp, DateTime modificationTimestamp, IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
        {
            this.Type = type;

            this.softwareProduct = new DataItem<string>(creator.SoftwareName, DescriptiveDataVersion.V1);
            this.softwareVersion = new DataItem<string>(creator.SoftwareVersion, DescriptiveDataVersion.V1);
            // Formats with the invariant culture so the text does not depend on the machine's
            // culture; this default format keeps whole seconds only and drops the DateTimeKind.
            this.CreationTimestamp = new DataItem<string>(creationTimestamp.ToString(CultureInfo.InvariantCulture), DescriptiveDataVersion.V1);
            this.ModificationTimestamp = new DataItem<string>(modificationTimestamp.ToString(CultureInfo.InvariantCulture), DescriptiveDataVersion.V1);
            this.hardwareProduct = new DataItem<string>(creator.HardwareName, DescriptiveDataVersion.V1);
            this.hardwareVersion = new DataItem<string>(creator.HardwareVersion, DescriptiveDataVersion.V1);
            this.hardwareSerialNumber = new DataItem<string>(creator.HardwareSerialNumber, DescriptiveDataVersion.V1);
            this.verificationKeyStore = verificationKeyStore;
            this.encryptionKeyStore = new Optional<IKeyStore>(encryptionKeyStore);
        }

        protected RootDataGroup(DataBag source, DataGroupType type, IAsymmetricKeyStore verificationKeyStore)
            : this(source, type, verificationKeyStore, null)
        {
        }

        /// <summary>
        /// Checks the type before reading anything: the bag's TypeId must equal (short)type, or
        /// ArgumentException reports both numbers. All seven root items are then read as required
        /// values, each keeping its stored version.
        /// </summary>
        protected RootDataGroup(DataBag source, DataGroupType type, IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
        {
            if (source.TypeId != (short)type)
            {
                throw new ArgumentException($"Unexpected type for descriptive data group. Expected:{(short)type} Actual:{source.TypeId}");
            }

            this.Type = type;

            var softwareProduct = source.GetPrimitive<string>(Keys.SoftwareProduct);
            this.softwareProduct = new DataItem<string>(softwareProduct.Item1, (DescriptiveDataVersion)softwareProduct.Item2);

            var softwareVersion = source.GetPrimitive<string>(Keys.SoftwareVersion);
            this.softwareVersion = new DataItem<string>(softwareVersion.Item1, (DescriptiveDataVersion)softwareVersion.Item2);

            var creationTimestamp = source.GetPrimitive<string>(Keys.CreationTimestamp);
            this.CreationTimestamp = new DataItem<string>(creationTimestamp.Item1, (DescriptiveDataVersion)creationTimestamp.Item2);

            var modificationTimestamp = source.GetPrimitive<string>(Keys.ModificationTimestamp);
            this.ModificationTimestamp = new DataItem<string>(modificationTimestamp.Item1, (DescriptiveDataVersion)modificationTimestamp.Item2);

            var hardwareProduct = source.GetPrimitive<string>(Keys.HardwareProduct);
            this.hardwareProduct = new DataItem<string>(hardwareProduct.Item1, (DescriptiveDataVersion)hardwareProduct.Item2);

            var hardwareVersion = source.GetPrimitive<string>(Keys.HardwareVersion);
            this.hardwareVersion = new DataItem<string>(hardwareVersion.Item1, (DescriptiveDataVersion)hardwareVersion.Item2);

            var hardwareSerialNumber = source.GetPrimitive<string>(Keys.HardwareSerialNumber);
            this.hardwareSerialNumber = new DataItem<string>(hardwareSerialNumber.Item1, (DescriptiveDataVersion)hardwareSerialNumber.Item2);
            this.verificationKeyStore = verificationKeyStore;
            this.encryptionKeyStore = new Optional<IKeyStore>(encryptionKeyStore);
        }

        protected abstract DescriptiveDataVersion Version { get; }

        /// <summary>
        /// Header order is TypeId, 0, then the subclass Version as a byte. The root items are added
        /// in key order, and overriding subclasses call this first and then append their own items.
        /// </summary>
        protected virtual DataBag CreateDataBag()
        {
            var bag = new DataBag((short)this.Type, 0, (byte)this.Version);

            bag.AddDataItem(Keys.SoftwareProduct, this.softwareProduct);
            bag.AddDataItem(Keys.SoftwareVersion, this.softwareVersion);
            bag.AddDataItem(Keys.CreationTimestamp, this.CreationTimestamp);
            bag.AddDataItem(Keys.ModificationTimestamp, this.ModificationTimestamp);
            bag.AddDataItem(Keys.HardwareProduct, this.hardwareProduct);
            bag.AddDataItem(Keys.HardwareVersion, this.hardwareVersion);
            bag.AddDataItem(Keys.HardwareSerialNumber, this.hardwareSerialNumber);

            return bag;
        }

        /// <summary>
        /// Rebuilds ProductInformation with arguments in the same order as the creator values were
        /// stored: software name and version, then hardware name, version and serial number.
        /// </summary>
        protected ProductInformation CreateProductInformation()
        {
            return new ProductInformation(this.softwareProduct.Value, this.softwareVersion.Value, this.hardwareProduct.Value,
                this.hardwareVersion.Value, this.hardwareSerialNumber.Value);
        }

        /// <summary>
        /// CreateDataBag runs on every call, so each image reflects the fields as they are at that
        /// moment.
        /// </summary>
        public byte[] GenerateImage()
        {
            if (this.encryptionKeyStore.HasValue)
            {
                return new DataBagImageGenerator(this.verificationKeyStore, this.encryptionKeyStore.Value).Generate(this.CreateDataBag());
            }
            else
            {
                return new DataBagImageGenerator(this.verificationKeyStore).Generate(this.CreateDataBag());
            }
        }
    }
}
