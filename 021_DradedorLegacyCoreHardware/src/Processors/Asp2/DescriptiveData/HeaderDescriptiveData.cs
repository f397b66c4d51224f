/*
 * Holds the header of a descriptive-data image: three parallel arrays that give each data block's
 * type, offset and size, plus named DataBlockInfo views over those arrays. The public constructor
 * takes the block list from the caller and builds the views with the V2 layout. Deserialize reads
 * a data bag from bytes, and the private constructor then picks the V1 or V2 layout from the bag's
 * version. On both paths the arrays are filled before PrepareDataBlockInfosV1 or
 * PrepareDataBlockInfosV2 runs, because those methods index into the arrays.
 * CreateSerializableDataBag writes the arrays back under the keys defined in Keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using static Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData.DataItemExtensions;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public class HeaderDescriptiveData : BlockRootDescriptiveData
    {
        public DataBlockInfo PatientData { get; private set; }
        public DataBlockInfo ConfigurationData { get; private set; }
        public IReadOnlyList<DataBlockInfo> ProgramData { get; private set; }
        public IReadOnlyList<DataBlockInfo> AsmConfigurationData { get; private set; }
        public IReadOnlyList<DataBlockInfo> FittingData { get; private set; }
        public IReadOnlyList<DataBlockInfo> AudiogramData { get; private set; }
        public DataBlockInfo DCoilTData { get; private set; }

        /// <summary>
        /// The default block types come from Item3 of each Asp2DescriptiveData.Blocks entry and are
        /// tagged V1. Field initializers run before the constructor bodies, which may then replace
        /// this readonly field.
        /// </summary>
        private readonly DataItem<IReadOnlyList<DescriptiveDataType>> dataBlockTypesDataItem =
            ((IReadOnlyList<DescriptiveDataType>)Asp2DescriptiveData.Blocks.Select(b => b.Item3).ToArray(), DescriptiveDataVersion.V1);
        
        /// <summary>
        /// The default offsets come from Item1 of each Blocks entry, so they keep the same
        /// positions as the default types.
        /// </summary>
        private readonly DataItem<IReadOnlyList<int>> dataBlockOffsetsDataItem =
            ((IReadOnlyList<int>)Asp2DescriptiveData.Blocks.Select(b => b.Item1).ToArray(), DescriptiveDataVersion.V1);

        /// <summary>
        /// The default sizes are all zero, one per Blocks entry, so a header built without
        /// dataBlocks lists every block as empty.
        /// </summary>
        private readonly DataItem<IReadOnlyList<int>> dataBlockSizesDataItem =
            ((IReadOnlyList<int>)new int[Asp2DescriptiveData.Blocks.Count], DescriptiveDataVersion.V1);

        public HeaderDescriptiveData(
            string softwareProduct,
            string softwareVersion,
            DateTime creationTimestamp,
            DateTime modificationTimestamp,
            string hardwareProduct,
            string hardwareVersion,
            string hardwareSerialNumber,
            Optional<IReadOnlyCollection<(DescriptiveDataType type, int offset, int size)>> dataBlocks)
            : base(
                DescriptiveDataType.Header,
                softwareProduct,
                softwareVersion,
                creationTimestamp,
                modificationTimestamp,
                hardwareProduct,
                hardwareVersion,
                hardwareSerialNumber)
        {
            // Without dataBlocks, the arrays keep their defaults and no layout is prepared, so
            // PatientData and the other block properties stay null.
            if (dataBlocks.HasValue)
            {
                // A shorter list would also make PrepareDataBlockInfosV2 index past its end,
                // because that method reads up to index 18.
                if (dataBlocks.Value.Count != Asp2DescriptiveData.Blocks.Count)
                {
                    throw new ArgumentOutOfRangeException(
                        $"Unexpected number of descriptive data blocks!" +
                        $" Expected: {Asp2DescriptiveData.Blocks.Count}" +
                        $" Found: {dataBlocks.Value.Count}.");
                }

                // The collection is enumerated once for each of the three arrays, so it must yield
                // its entries in the same order every time. Otherwise types, offsets and sizes
                // would no longer line up by index.
                dataBlockTypesDataItem = ((IReadOnlyList<DescriptiveDataType>)dataBlocks.Value.Select(b => b.type).ToArray(), DescriptiveDataVersion.V1);
                dataBlockOffsetsDataItem = ((IReadOnlyList<int>)dataBlocks.Value.Select(b => b.offset).ToArray(), DescriptiveDataVersion.V1);
                dataBlockSizesDataItem = ((IReadOnlyList<int>)dataBlocks.Value.Select(b => b.size).ToArray(), DescriptiveDataVersion.V1);

                PrepareDataBlockInfosV2();
            }
        }

        /// <summary>
        /// Equals the offset of the first entry in Blocks.
        /// </summary>
        public static readonly int MaxSize = Asp2DescriptiveData.Blocks[0].Item1;

        private HeaderDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.Header)
        {
            (IReadOnlyList<DescriptiveDataType> data, byte version) dataBlockTypes =
                source.GetArrayPrimitive<DescriptiveDataType>(Keys.DataBlockTypes);
            dataBlockTypesDataItem = (dataBlockTypes.data, (DescriptiveDataVersion)dataBlockTypes.version);

            (IReadOnlyList<int> data, byte version) dataBlockOffsets =
                source.GetArrayPrimitive<int>(Keys.DataBlockOffsets);
            dataBlockOffsetsDataItem = (dataBlockOffsets.data, (DescriptiveDataVersion)dataBlockOffsets.version);

            (IReadOnlyList<int> data, byte version) dataBlockSizes =
                source.GetArrayPrimitive<int>(Keys.DataBlockSizes);
            dataBlockSizesDataItem = (dataBlockSizes.data, (DescriptiveDataVersion)dataBlockSizes.version);

            // Any version other than V1, including later ones, uses the V2 layout. Array lengths
            // are not checked here, so a bag with fewer entries than the chosen layout reads
            // throws when it is indexed.
            if (source.Version == (byte)DescriptiveDataVersion.V1)
            {
                PrepareDataBlockInfosV1();
            }
            else
            {
                PrepareDataBlockInfosV2();
            }
        }

        /// <summary>
        /// Wraps the image in a stream and passes the key store to DataBagBinarySerializer before
        /// it builds the header from the resulting bag.
        /// </summary>
        public static HeaderDescriptiveData Deserialize(
            byte[] image,
            IAsymmetricKeyStore verificationKeyStore)
        {
            using (var memoryStream = new MemoryStream(image))
            {
                SerializableDataBag dataBag =
                    DataBagBinarySerializer.Deserialize(memoryStream, verificationKeyStore);

                return new HeaderDescriptiveData(dataBag);
            }
        }

        public IReadOnlyList<DescriptiveDataType> DataBlockTypes => dataBlockTypesDataItem.Value;
        public IReadOnlyList<int> DataBlockOffsets => dataBlockOffsetsDataItem.Value;
        public IReadOnlyList<int> DataBlockSizes => dataBlockSizesDataItem.Value;

        /// <summary>
        /// The V1 layout: index 0 is patient data, 1 is configuration, 2–5 are ASM configuration,
        /// 6–9 are fitting, 10–13 are audiogram and 14 is DCoilT, so 15 entries are read.
        /// </summary>
        private void PrepareDataBlockInfosV1()
        {
            PatientData = CreateInfo(0);
            ConfigurationData = CreateInfo(1);
            AsmConfigurationData = CreateMapBasedInfos(2);
            FittingData = CreateMapBasedInfos(6);
            AudiogramData = CreateMapBasedInfos(10);
            DCoilTData = CreateInfo(14);
            // V1 has no program blocks, so ProgramData gets four zero-size, zero-offset entries
            // and callers still see four entries.
            ProgramData = Enumerable.Repeat(new DataBlockInfo(0, 0), 4).ToArray();
        }

        /// <summary>
        /// The V2 layout inserts four program blocks at 2–5 and shifts the later groups by four, so
        /// DCoilT moves from 14 to 18 and 19 entries are read.
        /// </summary>
        private void PrepareDataBlockInfosV2()
        {
            PatientData = CreateInfo(0);
            ConfigurationData = CreateInfo(1);
            ProgramData = CreateMapBasedInfos(2);
            AsmConfigurationData = CreateMapBasedInfos(6);
            FittingData = CreateMapBasedInfos(10);
            AudiogramData = CreateMapBasedInfos(14);
            DCoilTData = CreateInfo(18);
        }

        /// <summary>
        /// Reads four consecutive entries; for example, firstBlockIndex 6 yields indices 6, 7, 8
        /// and 9.
        /// </summary>
        private DataBlockInfo[] CreateMapBasedInfos(int firstBlockIndex)
        {
            var infos = new DataBlockInfo[4];
            for (var i = 0; i < 4; ++i)
            {
                infos[i] = CreateInfo(firstBlockIndex + i);
            }

            return infos;
        }

        private DataBlockInfo CreateInfo(int blockIndex)
        {
            // Size is passed before offset, and both come from the same index of the parallel
            // arrays.
            return new DataBlockInfo(DataBlockSizes[blockIndex], DataBlockOffsets[blockIndex]);
        }

        /// <summary>
        /// Reports V2 even for a header read from a V1 bag, while its arrays keep the entry counts
        /// they were read with.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        public override SerializableDataBag CreateSerializableDataBag()
        {
            SerializableDataBag bag = base.CreateSerializableDataBag();
            // Each array is written together with its own item version, which the private
            // constructor reads back alongside the data.
            bag.AddArrayItem(Keys.DataBlockTypes, dataBlockTypesDataItem);
            bag.AddArrayItem(Keys.DataBlockOffsets, dataBlockOffsetsDataItem);
            bag.AddArrayItem(Keys.DataBlockSizes, dataBlockSizesDataItem);
            return bag;
        }

        /// <summary>
        /// These keys must match between CreateSerializableDataBag and the private constructor for
        /// a round trip through the bag to find its arrays.
        /// </summary>
        private static class Keys
        {
            public const ushort DataBlockTypes = 0x0000;
            public const ushort DataBlockOffsets = 0x0001;
            public const ushort DataBlockSizes = 0x0002;
        }
    }
}
