/*
 * Builds the header of an ASP2 descriptive data image, which records a type, an offset and a size
 * for each data block. It holds them as three parallel arrays, where index i describes one block.
 * A header can be built from a caller's block list, built from the default layout in
 * Asp2DescriptiveData.Blocks when that list is empty, or parsed from a byte image. In every case
 * PrepareDataBlockInfos sorts the entries into typed properties and checks the required blocks.
 * CreateDataBag then writes the three arrays back under fixed keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dradedor.Core.CommonTypes.Constraints;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Hardware.Constraints;
using Dradedor.Core.Utility.Common.KeyManagement;
using Dradedor.Core.Hardware.Processors;
using Dradedor.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal class HeaderDataGroup : RootDataGroup
    {
        /// <summary>
        /// These three arrays are kept in step, since PrepareDataBlockInfos reads all of them with
        /// the same index.
        /// </summary>
        private readonly DataItem<short[]> dataBlockTypesDataItem;
        private readonly DataItem<int[]> dataBlockOffsetsDataItem;
        private readonly DataItem<int[]> dataBlockSizesDataItem;

        /// <summary>
        /// This is set only by the parsing constructor, so headers built in code keep null here and
        /// report unencrypted patient data.
        /// </summary>
        private readonly byte? sourceVersion;

        public HeaderDataGroup(IReadOnlyCollection<(DataGroupType Type, int Offset, int Size)> dataBlocks, ProductInformation creator, DateTime creationTimestamp, DateTime modificationTimestamp, IAsymmetricKeyStore verificationKeyStore)
            : base(DataGroupType.Header, creator, creationTimestamp, modificationTimestamp, verificationKeyStore)
        {
            // An empty list selects the default layout instead of raising the count error below.
            if (dataBlocks.Count > 0)
            {
                // A non-empty list must match the layout count exactly, for example 20 entries
                // when Blocks holds 20, or the constructor throws.
                if (dataBlocks.Count != Asp2DescriptiveData.Blocks.Count)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Unexpected number of data blocks! Expected: {0} Found: {1}.",
                                                          Asp2DescriptiveData.Blocks.Count,
                                                          dataBlocks.Count));
                }

                // Each enum value is stored as a short, and the items are tagged V1, while the
                // block checks below run under V2 rules.
                this.dataBlockTypesDataItem = (dataBlocks.Select(b => Convert.ToInt16(b.Type)).ToArray(), DescriptiveDataVersion.V1);
                this.dataBlockOffsetsDataItem = (dataBlocks.Select(b => b.Offset).ToArray(), DescriptiveDataVersion.V1);
                this.dataBlockSizesDataItem = (dataBlocks.Select(b => b.Size).ToArray(), DescriptiveDataVersion.V1);

                this.PrepareDataBlockInfos(DescriptiveDataVersion.V2);
            }
            else
            {
                // In the default layout every size is zero, so allZeroSizes stays true in
                // PrepareDataBlockInfos and none of the non-empty-block checks run.
                this.dataBlockTypesDataItem = (Asp2DescriptiveData.Blocks.Select(b => Convert.ToInt16(b.Key.Type)).ToArray(), DescriptiveDataVersion.V1);
                this.dataBlockOffsetsDataItem = (Asp2DescriptiveData.Blocks.Select(b => b.Value.Offset).ToArray(), DescriptiveDataVersion.V1);
                this.dataBlockSizesDataItem = (new int[Asp2DescriptiveData.Blocks.Count], DescriptiveDataVersion.V1);

                this.PrepareDataBlockInfos(DescriptiveDataVersion.V2);
            }
        }

        private HeaderDataGroup(DataBag source, IAsymmetricKeyStore verificationKeyStore)
            : base(source, DataGroupType.Header, verificationKeyStore)
        {
            // GetPrimitive returns the array with a version number, and that number is cast back
            // to DescriptiveDataVersion for each item.
            var b = source.GetPrimitive<short[]>(Keys.DataBlockTypes);
            this.dataBlockTypesDataItem = (b.Item1, (DescriptiveDataVersion)b.Item2);

            var o = source.GetPrimitive<int[]>(Keys.DataBlockOffsets);
            this.dataBlockOffsetsDataItem = (o.Item1, (DescriptiveDataVersion)o.Item2);

            var s = source.GetPrimitive<int[]>(Keys.DataBlockSizes);
            this.dataBlockSizesDataItem = (s.Item1, (DescriptiveDataVersion)s.Item2);

            // The three arrays must have equal lengths, or PrepareDataBlockInfos would read past
            // the end of a shorter one.
            GeneralConstraints.ValidateAllEqual(this.dataBlockTypesDataItem.Value.Length,
                                                this.dataBlockOffsetsDataItem.Value.Length,
                                                this.dataBlockSizesDataItem.Value.Length);

            this.sourceVersion = source.Version;

            // The bag's own version decides whether the V1 or the V2 block rules apply.
            this.PrepareDataBlockInfos((DescriptiveDataVersion)source.Version);
        }

        /// <summary>
        /// Parses the image with a DataBagImageParser that shares this key store, then builds the
        /// header from the resulting bag.
        /// </summary>
        public static HeaderDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore)
        {
            var parser = new DataBagImageParser(verificationKeyStore);
            return new HeaderDataGroup(parser.Parse(image), verificationKeyStore);
        }

        #region DataBlocks
        public DataBlockInfo PatientDataBlock { get; private set; }

        public DataBlockInfo ConfigurationDataBlock { get; private set; }

        public IReadOnlyList<DataBlockInfo> ProgramDataBlocks { get; private set; }

        public IReadOnlyList<DataBlockInfo> AsmConfigurationDataBlocks { get; private set; }

        public IReadOnlyList<DataBlockInfo> FittingDataBlocks { get; private set; }

        public IReadOnlyList<DataBlockInfo> AudiogramDataBlocks { get; private set; }

        public DataBlockInfo DCoilTDataBlock { get; private set; }
        #endregion

        /// <summary>
        /// A size of zero or less marks a block as absent, and the presence checks below all use
        /// this same test.
        /// </summary>
        public bool IsProcessorProgrammed()
        {
            return this.PatientDataBlock.Size > 0 && this.ConfigurationDataBlock.Size > 0;
        }

        public bool HasPrograms()
        {
            return this.ProgramDataBlocks.Any(p => p.Size > 0);
        }

        /// <summary>
        /// The index must lie in 0..3, because each list built in PrepareDataBlockInfos has exactly
        /// four slots.
        /// </summary>
        public bool IsProgramDataPresent(int i)
        {
            return this.ProgramDataBlocks[i].Size > 0;
        }

        public bool IsAsmConfigurationDataPresent(int i)
        {
            return this.AsmConfigurationDataBlocks[i].Size > 0;
        }

        public bool IsFittingDataPresent(int i)
        {
            return this.FittingDataBlocks[i].Size > 0;
        }

        public bool IsAudiogramDataPresent(int i)
        {
            return this.AudiogramDataBlocks[i].Size > 0;
        }

        public bool IsDCoilTDataPresent()
        {
            return this.DCoilTDataBlock.Size > 0;
        }

        /// <summary>
        /// Only a header parsed from a bag whose version byte is above 1 reports encrypted patient
        /// data.
        /// </summary>
        public bool IsPatientDataEncrypted()
        {
            return this.sourceVersion.HasValue && this.sourceVersion > 1;
        }

        public DateTime GetCreationTimestamp()
        {
            return this.CreationTimestamp.Value.ToDateTime();
        }

        private void PrepareDataBlockInfos(DescriptiveDataVersion version)
        {
            // Each multi-slot type gets four places. A fifth block of one type makes the index
            // overflow and throws IndexOutOfRangeException, and slots that are never filled keep
            // their default value.
            var programDataBlocks = new DataBlockInfo[4];
            int programDataBlocksIndex = 0;

            var asmConfigurationDataBlocks = new DataBlockInfo[4];
            int asmConfigurationDataBlocksIndex = 0;

            var fittingDataBlocks = new DataBlockInfo[4];
            int fittingDataBlocksIndex = 0;

            var audiogramDataBlocks = new DataBlockInfo[4];
            int audiogramDataBlocksIndex = 0;

            // This stays true only if every block has a size of 0 or less, which is the
            // empty-processor case.
            bool allZeroSizes = true;

            for (int i = 0; i < this.dataBlockTypesDataItem.Value.Length; i++)
            {
                var type = (DataGroupType)this.dataBlockTypesDataItem.Value[i];
                var info = new DataBlockInfo(this.dataBlockSizesDataItem.Value[i], this.dataBlockOffsetsDataItem.Value[i]);

                // For the single-block types, a later entry of the same type overwrites an earlier
                // one.
                switch (type)
                {
                    case DataGroupType.Patient:
                        this.PatientDataBlock = info;
                        break;

                    case DataGroupType.Configuration:
                        this.ConfigurationDataBlock = info;
                        break;

                    case DataGroupType.AsmConfiguration:
                        asmConfigurationDataBlocks[asmConfigurationDataBlocksIndex++] = info;
                        break;

                    case DataGroupType.Fitting:
                        fittingDataBlocks[fittingDataBlocksIndex++] = info;
                        break;

                    case DataGroupType.Audiogram:
                        audiogramDataBlocks[audiogramDataBlocksIndex++] = info;
                        break;

                    case DataGroupType.DCoilT:
                        this.DCoilTDataBlock = info;
                        break;

                    case DataGroupType.Program:
                        programDataBlocks[programDataBlocksIndex++] = info;
                        break;

                    default:
                        // Any type outside these seven cases, such as Header, stops parsing with
                        // an exception.
                        throw new InvalidOperationException(string.Format("Invalid data group type '{0}' in descriptive data header.", type));
                }

                allZeroSizes &= info.Size <= 0;
            }

            this.ProgramDataBlocks = programDataBlocks;
            this.AsmConfigurationDataBlocks = asmConfigurationDataBlocks;
            this.FittingDataBlocks = fittingDataBlocks;
            this.AudiogramDataBlocks = audiogramDataBlocks;

            // The constraint checks run only once at least one block has content.
            if (!allZeroSizes)
            {
                Asp2DescriptiveDataConstraints.ValidateNonEmptyBlocks(this.PatientDataBlock,
                                                                      this.ConfigurationDataBlock,
                                                                      this.FittingDataBlocks);

                if (version == DescriptiveDataVersion.V1)
                {
                    Asp2DescriptiveDataConstraints.ValidateNonEmptyBlocksV1(this.FittingDataBlocks,
                                                                            this.AsmConfigurationDataBlocks);
                }
                else
                {
                    Asp2DescriptiveDataConstraints.ValidateNonEmptyBlocksV2(this.ProgramDataBlocks,
                                                                            this.AsmConfigurationDataBlocks);
                }
            }
        }

        /// <summary>
        /// New headers always serialize as V2, while the version read from an image is kept
        /// separately in sourceVersion.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        protected override DataBag CreateDataBag()
        {
            var dataBag = base.CreateDataBag();

            // These keys must match the ones the parsing constructor reads, or a header written
            // here cannot be read back.
            dataBag.AddDataItem(Keys.DataBlockTypes, this.dataBlockTypesDataItem);
            dataBag.AddDataItem(Keys.DataBlockOffsets, this.dataBlockOffsetsDataItem);
            dataBag.AddDataItem(Keys.DataBlockSizes, this.dataBlockSizesDataItem);

            return dataBag;
        }

        /// <summary>
        /// Keys 0, 1 and 2 identify the three arrays inside this group's bag.
        /// </summary>
        private static class Keys
        {
            public const ushort DataBlockTypes = 0;
            public const ushort DataBlockOffsets = 1;
            public const ushort DataBlockSizes = 2;
        }
    }
}
