/*
 * Holds the descriptive data blocks of an ASP2 image and converts them to and from binary: one
 * patient block, one configuration block, up to four each of programs, ASM configurations, fitting
 * maps and audiograms, and one DCoilT block. Deserialize reads a header to learn which blocks are
 * present and where they are. It parses each present slice through DataBagBinarySerializer and
 * hands the results to the constructor. The constructor caps each repeated list at MaxMapCount and
 * pads it to exactly four optional slots, so slot indexes stay fixed. Serialize walks those slots
 * in the row order of the static Blocks table, pairs each serialized image with that row's type
 * and offset, and enforces the row's size limit.
 */
namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2
{
#pragma warning disable 1591

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData;
    using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
    using Dradedor.Legacy.Core.Utility.Common;
    using Dradedor.Legacy.Core.Utility.Common.Crypto;

    /// <summary>
    /// Instances do not change after construction: every property is get-only and is set once in
    /// the constructor.
    /// </summary>
    public class Asp2DescriptiveData
    {
        /// <summary>
        /// A map for each block that looks like this:
        ///
        ///    {
        ///        Offset, // In bytes
        ///        Size,
        ///        Type
        ///    }
        /// </summary>
        public static readonly IReadOnlyList<(int, int, DescriptiveDataType)> Blocks = new[]
        {
            (626, 4303, DescriptiveDataType.Patient),
            (4929, 685, DescriptiveDataType.Configuration),
            (5614, 465, DescriptiveDataType.Program),
            (6079, 465, DescriptiveDataType.Program),
            (6544, 465, DescriptiveDataType.Program),
            (7009, 465, DescriptiveDataType.Program),
            (7474, 452, DescriptiveDataType.AsmConfiguration),
            (7926, 452, DescriptiveDataType.AsmConfiguration),
            (8378, 452, DescriptiveDataType.AsmConfiguration),
            (8830, 452, DescriptiveDataType.AsmConfiguration),
            (9282, 4029, DescriptiveDataType.FittingMap),
            (13311, 4029, DescriptiveDataType.FittingMap),
            (17340, 4029, DescriptiveDataType.FittingMap),
            (21369, 4029, DescriptiveDataType.FittingMap),
            (25398, 1149, DescriptiveDataType.Audiogram),
            (26547, 1149, DescriptiveDataType.Audiogram),
            (27696, 1149, DescriptiveDataType.Audiogram),
            (28845, 1149, DescriptiveDataType.Audiogram),
            (29994, 424, DescriptiveDataType.DCoilT)
        };

        /// <summary>
        /// Any repeated list may be shorter than MaxMapCount, but a longer one is rejected before
        /// any property is set, so a failed call leaves no partly built object.
        /// </summary>
        public Asp2DescriptiveData(
            PatientDescriptiveData patient, 
            ConfigurationDescriptiveData configuration, 
            IReadOnlyList<ProgramDescriptiveData> programs,
            IReadOnlyList<AsmConfigurationDescriptiveData> asmConfigurations,
            IReadOnlyList<FittingDescriptiveData> fittingMaps,
            IReadOnlyList<AudiogramDescriptiveData> audiograms,
            DCoilTDescriptiveData dCoilT)
        {
            // Each of the four repeated lists is checked separately, and the first one over
            // MaxMapCount is reported together with its actual count.
            if (programs.Count > MaxMapCount)
            {
                throw new ArgumentOutOfRangeException(nameof(programs), programs.Count, "Too many programs for OPUS 4 descriptive data.");
            }

            if (asmConfigurations.Count > MaxMapCount)
            {
                throw new ArgumentOutOfRangeException(nameof(asmConfigurations), asmConfigurations.Count, "Too many ASM configurations for OPUS 4 descriptive data.");
            }

            if (fittingMaps.Count > MaxMapCount)
            {
                throw new ArgumentOutOfRangeException(nameof(fittingMaps), fittingMaps.Count, "Too many fitting maps for OPUS 4 descriptive data.");
            }

            if (audiograms.Count > MaxMapCount)
            {
                throw new ArgumentOutOfRangeException(nameof(audiograms), audiograms.Count, "Too many audiograms for OPUS 4 descriptive data.");
            }

            this.Patient = patient;
            this.Configuration = configuration;
            // ToFixedSizeOptionalArray pads each list to four slots; for example, a list of two
            // programs fills slots 0 and 1 from the list and leaves slots 2 and 3 at
            // default(Optional).
            this.Programs = ToFixedSizeOptionalArray(programs);
            this.AsmConfigurations = ToFixedSizeOptionalArray(asmConfigurations);
            this.FittingMaps = ToFixedSizeOptionalArray(fittingMaps);
            this.Audiograms = ToFixedSizeOptionalArray(audiograms);
            this.DCoilT = dCoilT;
            // Computed once from the padded slots, so it is true exactly when at least one of the
            // four program slots holds a value.
            this.IsProgramBased = this.Programs.Any(p => p.HasValue);
        }

        /// <summary>
        ///     Parse a binary file from the Item.dcd file in an OPUS 4 HSB.
        /// </summary>
        /// <param name="encryption">
        /// Item.dcd files produced by the ASP1 will be encrypted with the shared key
        /// Item.dcd files produced by the ASP2 will not be encrypted
        ///
        /// HSB:s containing an ASP1 image will have to be handled externally
        /// </param>
        public static Asp2DescriptiveData Deserialize(byte[] image, Encryption encryption, IAsymmetricKeyStore verificationKeyStore)
        {
            // The header is parsed first because it supplies, for every block, whether it is
            // present and its offset and size within image; the static Blocks table is not
            // consulted when reading.
            var header = HeaderDescriptiveData.Deserialize(image, verificationKeyStore);

#pragma warning restore SA1600 // Elements should be documented

            PatientDescriptiveData patient = null;
            ConfigurationDescriptiveData configuration = null;
            // Fixed four-element arrays keep each block at its slot index, so a missing slot stays
            // null at its own position instead of shifting later entries down.
            ProgramDescriptiveData[] programs = new ProgramDescriptiveData[4];
            AsmConfigurationDescriptiveData[] asmConfigurations = new AsmConfigurationDescriptiveData[4];
            FittingDescriptiveData[] fittingMaps = new FittingDescriptiveData[4];
            AudiogramDescriptiveData[] audiograms = new AudiogramDescriptiveData[4];
            DCoilTDescriptiveData rtt = null;

            // *********************************************************************
            // Patient
            // *********************************************************************
            if (header.PatientData.IsPresent)
            {
                // The stream is a view on the slice of image that starts at Offset and spans Size
                // bytes, and MemoryStream throws if that range runs past the end of image. Only
                // the patient block receives the encryption argument.
                using var ms = new System.IO.MemoryStream(image, header.PatientData.Offset, header.PatientData.Size);
                patient = new PatientDescriptiveData(DataBagBinarySerializer.Deserialize(ms, verificationKeyStore), encryption);
            }

            // *********************************************************************
            // Configuration
            // *********************************************************************
            if (header.ConfigurationData.IsPresent)
            {
                using var ms = new System.IO.MemoryStream(image, header.ConfigurationData.Offset, header.ConfigurationData.Size);
                configuration = new ConfigurationDescriptiveData(DataBagBinarySerializer.Deserialize(ms, verificationKeyStore));
            }

            // *********************************************************************
            // Program
            // *********************************************************************
            for (int index = 0; index < 4; index++)
            {
                // One loop pass handles the same slot index for all four repeated kinds, so
                // programs, ASM configurations, fitting maps and audiograms share the index range
                // 0 to 3.
                if (header.ProgramData[index].IsPresent)
                {
                    using var ms = new System.IO.MemoryStream(
                        image,
                        header.ProgramData[index].Offset,
                        header.ProgramData[index].Size);
                    programs[index] = new ProgramDescriptiveData(DataBagBinarySerializer.Deserialize(ms, verificationKeyStore));
                }

                // *********************************************************************
                // ASM configurations
                // *********************************************************************
                if (header.AsmConfigurationData[index].IsPresent)
                {
                    using var ms = new System.IO.MemoryStream(
                        image,
                        header.AsmConfigurationData[index].Offset,
                        header.AsmConfigurationData[index].Size);
                    asmConfigurations[index] = new AsmConfigurationDescriptiveData(DataBagBinarySerializer.Deserialize(ms, verificationKeyStore));
                }

                // *********************************************************************
                // Fitting map
                // *********************************************************************
                if (header.FittingData[index].IsPresent)
                {
                    using var ms = new System.IO.MemoryStream(
                        image,
                        header.FittingData[index].Offset,
                        header.FittingData[index].Size);
                    fittingMaps[index] = new FittingDescriptiveData(DataBagBinarySerializer.Deserialize(ms, verificationKeyStore));
                }

                // *********************************************************************
                // Audiograms
                // *********************************************************************
                if (header.AudiogramData[index].IsPresent)
                {
                    using var ms = new System.IO.MemoryStream(
                        image,
                        header.AudiogramData[index].Offset,
                        header.AudiogramData[index].Size);
                    audiograms[index] = new AudiogramDescriptiveData(DataBagBinarySerializer.Deserialize(ms, verificationKeyStore));
                }
            }

            // *********************************************************************
            // RTT
            // *********************************************************************
            if (header.DCoilTData.IsPresent)
            {
                using var ms = new System.IO.MemoryStream(
                    image,
                    header.DCoilTData.Offset,
                    header.DCoilTData.Size);
                // The DCoilT block is kept in the local rtt, which becomes the constructor's
                // dCoilT argument.
                rtt = new DCoilTDescriptiveData(DataBagBinarySerializer.Deserialize(ms, verificationKeyStore));
            }

            // Every array passed here has exactly four entries, so the constructor's count checks
            // cannot fail on this path.
            return new Asp2DescriptiveData(patient, configuration, programs, asmConfigurations, fittingMaps, audiograms, rtt);
        }

        public Optional<PatientDescriptiveData> Patient { get; }

        public Optional<ConfigurationDescriptiveData> Configuration { get; }

        public IReadOnlyList<Optional<ProgramDescriptiveData>> Programs { get; }

        public IReadOnlyList<Optional<AsmConfigurationDescriptiveData>> AsmConfigurations { get; }

        public IReadOnlyList<Optional<FittingDescriptiveData>> FittingMaps { get; }
        
        public IReadOnlyList<Optional<AudiogramDescriptiveData>> Audiograms { get; }

        public Optional<DCoilTDescriptiveData> DCoilT { get; }

        public bool IsProgramBased { get; }
        
        public const int MaxMapCount = 4;

        /// <summary>
        /// Serialize this descriptive data into an array of block images.
        /// </summary>
        /// <returns>A list of block images, in block order. If the block is not present, an empty image is returned.</returns>
        public IReadOnlyList<(DescriptiveDataType, int Offset, byte[] Image)> Serialize(IAsymmetricKeyStore verificationKeyStore)
        {
            // Entry order must match the Blocks table row for row, because index i selects both
            // the data and its type, offset and maximum size. The table's blocks are contiguous:
            // for example, patient starts at 626 and spans 4303 bytes, ending at 4929, where
            // configuration begins, and the last block, DCoilT, ends at 29994 + 424 = 30418.
            var datablocks = new Optional<BlockRootDescriptiveData>[]
                                 {
                                     Patient.GetValueOrDefault(), // Block 0
                                     Configuration.GetValueOrDefault(), // Block 1
                                     Programs[0].GetValueOrDefault(), // Block 2
                                     Programs[1].GetValueOrDefault(), // Block 3
                                     Programs[2].GetValueOrDefault(), // Block 4
                                     Programs[3].GetValueOrDefault(), // Block 5
                                     AsmConfigurations[0].GetValueOrDefault(), // Block 6
                                     AsmConfigurations[1].GetValueOrDefault(), // Block 7
                                     AsmConfigurations[2].GetValueOrDefault(), // Block 8
                                     AsmConfigurations[3].GetValueOrDefault(), // Block 9
                                     FittingMaps[0].GetValueOrDefault(),  // Block 10
                                     FittingMaps[1].GetValueOrDefault(),  // Block 11
                                     FittingMaps[2].GetValueOrDefault(),  // Block 12
                                     FittingMaps[3].GetValueOrDefault(),  // Block 13
                                     Audiograms[0].GetValueOrDefault(),  // Block 14
                                     Audiograms[1].GetValueOrDefault(),  // Block 15
                                     Audiograms[2].GetValueOrDefault(),  // Block 16
                                     Audiograms[3].GetValueOrDefault(), // Block 17
                                     DCoilT.GetValueOrDefault() // Block 18
                                 };

            (DescriptiveDataType, int Offset, byte[] Image)[] result = new (DescriptiveDataType, int Offset, byte[] Image)[Blocks.Count];

            // datablocks and result both have 19 entries, matching Blocks.Count, so i indexes the
            // data, the table and the result in step.
            for (int i = 0; i < datablocks.Length; i++)
            {
                if (datablocks[i].HasValue)
                {
                    var image = datablocks[i].Value.Serialize(verificationKeyStore);
                    // A serialized image may be shorter than its block size but never longer; for
                    // example, a 500-byte program image against the 465-byte limit throws, while a
                    // 400-byte one is returned as it is, without padding.
                    if (image.Length > Blocks[i].Item2)
                    {
                        throw new ArgumentOutOfRangeException(
                            $"Serialized {datablocks[i].GetType()} takes {image.Length} bytes, " +
                            $"exceeding the maximum size of {Blocks[i].Item2}.");
                    }

                    result[i] = (Blocks[i].Item3, Blocks[i].Item1, image);
                }
                else
                {
                    // An absent block still yields an entry with its type, its offset and a
                    // zero-length image, so callers always get one entry per table row.
                    result[i] = (Blocks[i].Item3, Blocks[i].Item1, new byte[0]);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a byte code to a ratio: code 0 gives 1.0, code 1 gives 3.5, and each further code
        /// lowers the ratio by 0.5 down to 2.0 for code 4, while any other code throws. The float
        /// literals are exactly representable, so widening them to double changes no value.
        /// </summary>
        public static double ConvertCompressionRatioFromV1ToV2(byte value)
        {
            switch (value)
            {
                case 0:
                    return 1.0f;
                case 1:
                    return 3.5f;
                case 2:
                    return 3.0f;
                case 3:
                    return 2.5f;
                case 4:
                    return 2.0f;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), $"Invalid compression ratio: {value}");
            }
        }

        /// <summary>
        /// Returns an array of exactly MaxMapCount slots, copying list entries to the same indexes
        /// and leaving the rest at default. It relies on the caller having checked that list.Count
        /// is at most MaxMapCount, because a longer list would index past the end of the array.
        /// </summary>
        private static Optional<T>[] ToFixedSizeOptionalArray<T>(IReadOnlyList<T> list) where T : class
        {
            var result = new Optional<T>[MaxMapCount];
            for (var index = 0; index < list.Count; index++)
            {
                result[index] = list[index];
            }

            return result;
        }
    }
}
