namespace Dradedor.Legacy.SignalProcessing.Asp2
{
    /// <summary>
    /// Physical constants related to the ASP 2 ASIC and it's blocks.
    /// </summary>
    public static class AsicConstants
    {
        /// <summary>
        /// Number of physical filterbank channels.
        /// </summary>
        public const int NumberOfChannels = 12;

        /// <summary>
        /// Number of filterbank bands.
        /// </summary>
        public const int NumberOfFilterBands = 12;

        /// <summary>
        /// Number of slow filterbank channels.
        /// </summary>
        public const int NumberOfSfbChannels = 6;

        /// <summary>
        /// ASIC's internal oscillator rate.
        /// </summary>
        public const double OscillatorRate = 2.4e6;

        /// <summary>
        /// Maximum relative tolerance on internal oscillator.
        /// To increase precision, divide by 2^np, where np is the ProgramBank#.
        /// </summary>
        public const double OscillatorTolerance = 0.0225;

        /// <summary>
        /// Number of program banks that can simultaneously be on the ASIC.
        /// </summary>
        public const int NumberOfProgramBanks = 5;

        /// <summary>
        /// Length of CSSS weight table array
        /// </summary>
        public const int CsssWeightLength = 8;

        /// <summary>
        /// Constants related to AGC function block.
        /// </summary>
        public static class AutomaticGainControl
        {
            /// <summary>
            /// Number number of possible gain indexes.
            /// </summary>
            public const int GainLookupTableSize = 128;

            /// <summary>
            /// Minimum gain index.
            /// </summary>
            public const double GainMinHW = 0;

            /// <summary>
            /// Maximum gain index.
            /// </summary>
            public const double GainMaxHW = 126;

            /// <summary>
            /// Compression range of the AGC in dB.
            /// </summary>
            public const double CompressionRangeDb = 52;

            /// <summary>
            /// Used overall compression range of the AGC in dB (MaplawGainLookupTableOffset).
            /// </summary>
            public const double CompressionRangeUsedDb = 19;

            /// <summary>
            /// Software Control Override for LowLevel.General.SwActive
            /// </summary>
            public const bool SwActive = false;

            /// <summary>
            /// Software Control override for LowLevel.General.SwVolThrz
            /// </summary>
            public const bool SwVolThrz = false;

            /// <summary>
            /// Software control override for LowLevel.AGC.GainFastMsb
            /// </summary>
            public const bool GainFastMsb = false;

            /// <summary>
            /// Software control override for LowLevel.AGC.GainSlowMsb
            /// </summary>
            public const bool GainSlowtMsb = false;

            /// <summary>
            /// Linear gain
            /// </summary>
            public const double LinearGainDb = 0;

            /// <summary>
            /// Software override for LowLevel General.AddDontCareToAThr
            /// </summary>
            public const uint AddDontCareToAThr = 128;

            /// <summary>
            /// Software override for LowLevel General.AddDontCareToKThr
            /// </summary>
            public const uint AddDontCareToKThr = 128;

            /// <summary>
            /// The 42 AGC detector coefficient values as defined in HiPro IC-051.
            /// </summary>
            public static readonly System.Collections.Generic.IReadOnlyList<int> DetectorCoefficientValues =
                new[]
                {
                    181, 175, 136, 208, 204, 87, 81, 193, 170,
                    136, 216, 200, 88, 86, 204, 179, 120, 223, 205,
                    79, 77, 212, 188, 105, 228, 211, 69, 68, 218,
                    196, 90, 232, 215, 61, 60, 223, 202, 81, 235,
                    219, 55, 54
                };

        }

        /// <summary>
        /// Constants related to NoiseReduction Block.
        /// </summary>
        public static class NoiseReduction
        {
            /// <summary>
            /// Number of filter coefficients in the dsp setting.
            /// </summary>
            public const int NumberOfFilterCoefficients = 11;

            /// <summary>
            /// Number of combinations of Combined Sn/Sn, La, Ld number type used in noise reduction kernel programming.
            /// </summary>
            public const int NumberOfNrVsSnrMappings = 3;

            /// <summary>
            /// Number of sections in Noise reduction level decision (NRLD).
            /// </summary>
            public const int NumberOfScwplSections = 10;

            /// <summary>
            /// Default list of filter band boundary frequencies.
            /// </summary>
            public static readonly System.Collections.Generic.IReadOnlyList<uint>
                DefaultBoundaryFrequencies =
                    new uint[]
                    {
                        100, 198, 325, 491, 710, 999, 1383, 1893,
                        2574, 3483, 4698, 6323, 8500
                    };
        }

        /// <summary>
        /// Constants relate to Noise Reduction Transient Reduction Block.
        /// </summary>
        public static class TransientReduction
        {
            /// <summary>
            /// Internal number of filter band, meaning the number of transient reduction filter bands that has internal parameters
            /// </summary>
            public const int NumberOfInternalFilterBands = 6;

            /// <summary>
            /// Number of shaped filter bands, i.e. the number of transient reduction filter bands that uses some internal parameters depended of the transient reduction filter band center frequencies
            /// </summary>
            public const int NumberOfUsedFilterBands = 3;

            /// <summary>
            /// Default list of center frequencies in hz
            /// </summary>

            public static readonly System.Collections.Generic.IReadOnlyList<int>
                DefaultCenterFrequencies =
                    new[]
                    {
                        1638, 2233, 3028, 4090, 5510, 7411
                    };
        }


        /// <summary>
        /// Constants related to stimulation block.
        /// </summary>
        public static class Stimulation
        {
            /// <summary>
            /// Number of sequence RAM groups.
            /// </summary>
            public const int NumberOfSequenceRamGroups = 32;

            /// <summary>
            /// Minimum allowed time in milliseconds between stimulation group start times.
            /// </summary>
            public const double DesiredGroupDistanceMinimum = 33.3;

            /// <summary>
            /// Maximum allowed time in milliseconds between stimulation group start times.
            /// </summary>
            public const double DesiredGroupDistanceMaximum = 36.7;

            /// <summary>
            /// Group distance threshold desired by stimulation block.
            /// Guarantees that group after at most 32 groups are the same.
            /// [ms]
            /// </summary>
            public const double GroupDistanceMinimum = 36.7;

            /// <summary>
            /// Maximum time for a full sequence ram loop.
            /// [ms]
            /// </summary>
            public const double MaximumSequenceRamGroupTime = 426.6666666666667;

            /// <summary>
            /// Maximum relative frame rate error in percent.
            /// </summary>
            public const double MaxRelativeFrameRateError = 3.0;

            /// <summary>
            /// Length of sequence RAM in entries.
            /// </summary>
            public const int SequenceRamLength = 192;

            /// <summary>
            /// Special uint for distance in bits for 1535, 1550 and 1555 devices
            /// </summary>
            public static System.Collections.Generic.IReadOnlyList<uint> SpecialDistanceValuesInBits = new[] { 2u, 5u, 10u };
        }

        /// <summary>
        /// Constants related to Cascaded Integrator-Comb filter block.
        /// </summary>
        public static class Cic
        {
            /// <summary>
            /// Length of left and rights sections.
            /// </summary>
            public const int LeftRightLength = 11;

            /// <summary>
            /// Length of center section.
            /// </summary>
            public const int CenterLength = 41;
        }

        /// <summary>
        /// Constants related to DATAWORD_GEN_BLOCK
        /// </summary>
        public static class DatawordGenerator
        {
            /// <summary>
            /// Number of physical channels.
            /// </summary>
            public const int NumberOfPhysicalChannels = 16;
        }

        /// <summary>
        /// Constants related to Filterbank
        /// </summary>
        public static class FilterBank
        {
            /// <summary>
            /// Number of filterbank coefficients. 
            /// </summary>
            public const int NumberOfCoefficients = 29;
        }

        /// <summary>
        /// Constants related to Maplaw block
        /// </summary>
        public static class Maplaw
        {
            /// <summary>
            /// Maplaw lookup table size, number of possible output values.
            /// </summary>
            public const int LookupTableSize = 128;

            /// <summary>
            /// Minimum number of section compression.
            /// </summary>
            public const double MinSectionCompression = 0;

            /// <summary>
            /// Maximum of section compression.
            /// </summary>
            public const double MaxSectionCompression = 8500;
        }

        /// <summary>
        /// Constants related to Zero Crossing of envelope block.
        /// </summary>
        public static class ZeroCrossing
        {
            /// <summary>
            /// Number of sections with modifiable parameters.
            /// </summary>
            public const int NumberOfModifiableChannels = 6;
        }
    }
}
