/*
 * Converts between a byte image of descriptive data and typed blocks: one patient block, one
 * configuration block, four slots each of ASM configuration, fitting and audiogram data, and one
 * coil temperature block. Deserialize reads a header that gives each block's presence, offset and
 * size. It then parses each present region with one shared DataBagBinarySerializer and leaves
 * absent blocks null. Serialize goes the other way and pairs each block, by position, with a fixed
 * EEPROM offset and maximum size from Blocks. The block order in Serialize must therefore match
 * the order of Blocks.
 */
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.Opus4
{
    /// <summary>
    /// An Opus4 descriptive data instance
    /// </summary>
    public class Opus4DescriptiveData
    {
        /// <summary>
        /// The maximal number of supported map configurations
        /// </summary>
        public const int MaxMapCount = 4;

        /// <summary>
        /// Public readonly fields: the reference is fixed after construction and may be null when
        /// the block was absent from the image.
        /// </summary>
        public readonly PatientDescriptiveData Patient;
        public readonly ConfigurationDescriptiveData Configuration;
        /// <summary>
        /// The three per-map arrays are exposed read-only through the properties below; Serialize
        /// reads indices 0 to 3 of each, so they need at least MaxMapCount entries.
        /// </summary>
        private readonly AsmConfigurationDescriptiveData[] asmConfiguration;
        private readonly FittingDescriptiveData[] fitting;
        private readonly AudiogramDescriptiveData[] audiogram;
        public readonly DCoilTDescriptiveData DCoilT;

        /// <summary>
        /// Constructs a new instance of Opus4 descriptive data
        /// </summary>
        /// <param name="patient">The patient information</param>
        /// <param name="configuration">The configuration and limits</param>
        /// <param name="asmConfiguration">The optimized stimulation fitting (OVG settings)</param>
        /// <param name="fitting">The maps</param>
        /// <param name="audiogram">The audiograms</param>
        /// <param name="dCoilT">The measured coil temperature for Telemetry</param>
        public Opus4DescriptiveData(
            PatientDescriptiveData patient,
            ConfigurationDescriptiveData configuration,
            IEnumerable<AsmConfigurationDescriptiveData> asmConfiguration,
            IEnumerable<FittingDescriptiveData> fitting,
            IEnumerable<AudiogramDescriptiveData> audiogram,
            DCoilTDescriptiveData dCoilT)
        {
            this.Patient = patient;
            this.Configuration = configuration;
            // ToArray copies each sequence into a new array, so later changes to the caller's
            // collection are not seen here; a null sequence makes ToArray throw
            // ArgumentNullException.
            this.asmConfiguration = asmConfiguration.ToArray();
            this.fitting = fitting.ToArray();
            this.audiogram = audiogram.ToArray();
            this.DCoilT = dCoilT;
        }

        /// <summary>
        /// Deserialize an array of bytes
        /// </summary>
        /// <param name="image">The serialized image</param>
        /// <returns>A <see cref="Opus4DescriptiveData"/> instance corresponding to <paramref name="image"/></returns>
        public static Opus4DescriptiveData Deserialize(byte[] image)
        {
            // One serializer instance is reused for every block, since each block gets its own
            // stream.
            var dbSerializer = new DataBagBinarySerializer();
            var header = HeaderDescriptiveData.Deserialize(image);

            PatientDescriptiveData patient = null;
            ConfigurationDescriptiveData configuration = null;
            // Arrays are sized to MaxMapCount up front so that map i always lands at index i, with
            // null in slots whose block is absent.
            var asmConfiguration = new AsmConfigurationDescriptiveData[MaxMapCount];
            var fitting = new FittingDescriptiveData[MaxMapCount];
            var audiogram = new AudiogramDescriptiveData[MaxMapCount];
            DCoilTDescriptiveData dCoilT = null;

            if (header.PatientData.IsPresent)
            {
                // The stream covers only this block's bytes, so the serializer cannot read past
                // the block; an offset or size beyond the image makes the MemoryStream constructor
                // throw.
                using (var ms = new MemoryStream(image, header.PatientData.Offset, header.PatientData.Size))
                {
                    patient = new PatientDescriptiveData(dbSerializer.Deserialize(ms));
                }
            }

            if (header.ConfigurationData.IsPresent)
            {
                using (var ms = new MemoryStream(image, header.ConfigurationData.Offset, header.ConfigurationData.Size))
                {
                    configuration = new ConfigurationDescriptiveData(dbSerializer.Deserialize(ms));
                }
            }

            // Map i's ASM configuration, fitting and audiogram are read in the same pass, indexed
            // by the header's per-map entries.
            for (var i = 0; i < MaxMapCount; ++i)
            {
                if (header.AsmConfigurationData[i].IsPresent)
                {
                    using (var ms = new MemoryStream(image, header.AsmConfigurationData[i].Offset, header.AsmConfigurationData[i].Size))
                    {
                        asmConfiguration[i] = new AsmConfigurationDescriptiveData(dbSerializer.Deserialize(ms));
                    }
                }

                if (header.FittingData[i].IsPresent)
                {
                    using (var ms = new MemoryStream(image, header.FittingData[i].Offset, header.FittingData[i].Size))
                    {
                        fitting[i] = new FittingDescriptiveData(dbSerializer.Deserialize(ms));
                    }
                }

                if (header.AudiogramData[i].IsPresent)
                {
                    using (var ms = new MemoryStream(image, header.AudiogramData[i].Offset, header.AudiogramData[i].Size))
                    {
                        audiogram[i] = new AudiogramDescriptiveData(dbSerializer.Deserialize(ms));
                    }
                }
            }

            if (header.DCoilTData.IsPresent)
            {
                using (var ms = new MemoryStream(image, header.DCoilTData.Offset, header.DCoilTData.Size))
                {
                    dCoilT = new DCoilTDescriptiveData(dbSerializer.Deserialize(ms));
                }
            }

            // Because the arrays always hold MaxMapCount entries, the result can be serialized
            // again without index errors.
            return new Opus4DescriptiveData(patient, configuration, asmConfiguration, fitting, audiogram, dCoilT);
        }

        /// <summary>
        /// Gets the OVG settings
        /// </summary>
        public IReadOnlyList<AsmConfigurationDescriptiveData> AsmConfiguration => this.asmConfiguration;

        /// <summary>
        /// Gets the maps
        /// </summary>
        public IReadOnlyList<FittingDescriptiveData> Fitting => this.fitting;

        /// <summary>
        /// Gets the audiograms
        /// </summary>
        public IReadOnlyList<AudiogramDescriptiveData> Audiogram => this.audiogram;

        /// <summary>
        /// Serializes this descriptive data instance
        /// </summary>
        /// <returns>A list of serialized blocks of this descriptive data instance along with their 16-bit identifier and EEPROM address</returns>
        public IReadOnlyList<(DescriptiveDataType, int, byte[])> Serialize()
        {
            // Position in this array selects the matching Blocks entry: index 0 is patient, 2 to 5
            // are ASM configurations, 6 to 9 fittings, 10 to 13 audiograms and 14 coil
            // temperature.
            var blockRoots = new BlockRootDescriptiveData[]
            {
                this.Patient,
                this.Configuration,
                this.AsmConfiguration[0],
                this.AsmConfiguration[1],
                this.AsmConfiguration[2],
                this.AsmConfiguration[3],
                this.Fitting[0],
                this.Fitting[1],
                this.Fitting[2],
                this.Fitting[3],
                this.Audiogram[0],
                this.Audiogram[1],
                this.Audiogram[2],
                this.Audiogram[3],
                this.DCoilT
            };

            // Every block gets an entry, present or not, so the result always has Blocks.Count
            // (15) items in Blocks order.
            var result = new (DescriptiveDataType, int, byte[])[Blocks.Count];

            for (var i = 0; i < blockRoots.Length; ++i)
            {
                if (blockRoots[i] != null)
                {
                    var rawData = blockRoots[i].Serialize();
                    // Item2 is the block's maximum size; for example, a fitting that serializes to
                    // 4000 bytes exceeds 3909 and throws instead of overrunning the next block.
                    if (rawData.Length > Blocks[i].Item2)
                    {
                        throw new ArgumentOutOfRangeException($"Serialized {blockRoots[i].GetType()} takes {rawData.Length} bytes, exceeding the maximum size of {Blocks[i].Item2}.");
                    }

                    // The Blocks tuple (offset, size, type) is reordered into the result as (type,
                    // offset, data).
                    result[i] = (Blocks[i].Item3, Blocks[i].Item1, rawData);
                }
                else
                {
                    // An absent block still yields its type and offset, but with an empty payload.
                    result[i] = (Blocks[i].Item3, Blocks[i].Item1, new byte[0]);
                }
            }

            return result;
        }

        /// <summary>
        /// First index is the EEPROM offset, second the size, third is the data type that defines it.
        /// </summary>
        internal static readonly IReadOnlyList<(int, int, DescriptiveDataType)> Blocks = new[]
        {
            (515, 3679, DescriptiveDataType.Patient),
            (4194, 746, DescriptiveDataType.Configuration),
            (4940, 421, DescriptiveDataType.AsmConfiguration),
            (5361, 421, DescriptiveDataType.AsmConfiguration),
            (5782, 421, DescriptiveDataType.AsmConfiguration),
            (6203, 421, DescriptiveDataType.AsmConfiguration),
            (6624, 3909, DescriptiveDataType.Fitting),
            (10533, 3909, DescriptiveDataType.Fitting),
            (14442, 3909, DescriptiveDataType.Fitting),
            (18351, 3909, DescriptiveDataType.Fitting),
            (22260, 1066, DescriptiveDataType.Audiogram),
            (23326, 1066, DescriptiveDataType.Audiogram),
            (24392, 1066, DescriptiveDataType.Audiogram),
            (25458, 1066, DescriptiveDataType.Audiogram),
            (26524, 349, DescriptiveDataType.DCoilT),
        };
    }
}
