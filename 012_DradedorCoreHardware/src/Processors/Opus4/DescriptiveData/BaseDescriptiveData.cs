/*
 * Provides the two base layers for descriptive-data sections. BaseDescriptiveData carries the
 * section type, internal id and version, checks them when rebuilding from a SerializableDataBag,
 * and turns a bag into bytes in Serialize. BlockRootDescriptiveData adds a header of software and
 * hardware identification and timestamps. Writing goes through a chain of
 * CreateSerializableDataBag overrides: each override first calls its base and then appends its own
 * keys. Reading goes the same way through the constructors, base first.
 */
using System;
using System.IO;
using Dradedor.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    public abstract class BaseDescriptiveData
    {
        internal readonly DescriptiveDataType Type;
        protected readonly DescriptiveDataVersion Version;
        /// <summary>
        /// The internal id is written into and read from the bag header. Block-root sections always
        /// pass 0 for it.
        /// </summary>
        protected readonly short InternalId;

        protected BaseDescriptiveData(DescriptiveDataType type, short internalId, DescriptiveDataVersion version)
        {
            Type = type;
            InternalId = internalId;
            Version = version;
        }

        /// <summary>
        /// This is the first step of every bag-based constructor chain. It rejects a null bag and a
        /// bag tagged with a different section type before any derived class reads keys from it.
        /// </summary>
        internal BaseDescriptiveData(SerializableDataBag source, DescriptiveDataType type)
        {
            if (source == null)
            {
                throw new ArgumentNullException();
            }

            // Example: a bag whose TypeId was written for another section type fails here when
            // passed to AsmConfigurationDescriptiveData. The message reports both short values.
            if (source.TypeId != (short)type)
            {
                throw new ArgumentException(
                    $"Unexpected type for descriptive data section! Expected:{ (short)type} Actual:{source.TypeId }");
            }

            Type = type;
            InternalId = source.InternalId;
            // The version is cast from the bag without a range check. Derived constructors compare
            // source.Version against V1 themselves.
            Version = (DescriptiveDataVersion)source.Version;
        }

        internal virtual SerializableDataBag CreateSerializableDataBag()
        {
            // This is the root of the override chain. It builds a bag that already holds the type,
            // internal id and version, and derived overrides add their keys to it.
            return new SerializableDataBag((short)Type, InternalId, (short)Version);
        }

        /// <summary>
        /// Calls the most-derived CreateSerializableDataBag, so the whole chain of keys is
        /// included. DataBagBinarySerializer then writes the bag into a MemoryStream, whose
        /// contents are returned as a new byte array.
        /// </summary>
        public byte[] Serialize()
        {
            byte[] result;

            using (var stream = new MemoryStream())
            {
                var parser = new DataBagBinarySerializer();
                parser.Serialize(CreateSerializableDataBag(), stream);
                result = stream.ToArray();
            }

            return result;
        }
    }

    public abstract class BlockRootDescriptiveData : BaseDescriptiveData
    {
        public readonly string SoftwareProduct;
        public readonly string SoftwareVersion;
        public readonly DateTime CreationTimestamp;
        public readonly DateTime ModificationTimestamp;
        public readonly string HardwareProduct;
        public readonly string HardwareVersion;
        public readonly string HardwareSerialNumber;

        /// <summary>
        /// Passes 0 as the internal id to BaseDescriptiveData, so every block-root section created
        /// this way has internal id 0.
        /// </summary>
        protected BlockRootDescriptiveData(
            DescriptiveDataType type, DescriptiveDataVersion version, string softwareProduct, string softwareVersion,
            DateTime creationTimestamp, DateTime modificationTimestamp, string hardwareProduct,
            string hardwareVersion,
            string hardwareSerialNumber) : base(type, 0, version)
        {
            SoftwareProduct = softwareProduct;
            SoftwareVersion = softwareVersion;
            CreationTimestamp = creationTimestamp;
            ModificationTimestamp = modificationTimestamp;
            HardwareProduct = hardwareProduct;
            HardwareVersion = hardwareVersion;
            HardwareSerialNumber = hardwareSerialNumber;
        }

        internal BlockRootDescriptiveData(SerializableDataBag source, DescriptiveDataType type) : base(source, type)
        {
            if (source.Version == (short)DescriptiveDataVersion.V1)
            {
                source.CopyPrimitive(Keys.SoftwareProduct, ref SoftwareProduct);
                source.CopyPrimitive(Keys.SoftwareVersion, ref SoftwareVersion);
                source.CopyPrimitive(Keys.CreationTimestamp, ref CreationTimestamp);
                source.CopyPrimitive(Keys.ModificationTimestamp, ref ModificationTimestamp);
                source.CopyPrimitive(Keys.HardwareProduct, ref HardwareProduct);
                source.CopyPrimitive(Keys.HardwareVersion, ref HardwareVersion);
                source.CopyPrimitive(Keys.HardwareSerialNumber, ref HardwareSerialNumber);
            }
            else
            {
                throw new NotSupportedException($"Descriptive data version not supported.");
            }
        }

        /// <summary>
        /// Header keys start at 10001 so that derived sections can number their own keys from 0
        /// without overlapping them. Changing a value breaks reading of existing serialized data.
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

        internal override SerializableDataBag CreateSerializableDataBag()
        {
            var bag = base.CreateSerializableDataBag();

            bag.AddPrimitive(Keys.SoftwareProduct, SoftwareProduct);
            bag.AddPrimitive(Keys.SoftwareVersion, SoftwareVersion);
            bag.AddPrimitive(Keys.CreationTimestamp, CreationTimestamp);
            bag.AddPrimitive(Keys.ModificationTimestamp, ModificationTimestamp);
            bag.AddPrimitive(Keys.HardwareProduct, HardwareProduct);
            bag.AddPrimitive(Keys.HardwareVersion, HardwareVersion);
            bag.AddPrimitive(Keys.HardwareSerialNumber, HardwareSerialNumber);

            return bag;
        }
    }
}
