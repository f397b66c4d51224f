namespace Dradedor.Core.Hardware.Processors.Opus4
{
    /// <summary>
    /// Constants and static values of the Opus4 ASIC.
    /// </summary>
    public static class AsicConstantsOpus4
    {
        /// <summary>
        /// The number of processing channel. The current coding derived from Firmware V3.
        /// </summary>
        public const int NumberOfChannels = 12;

        /// <summary>
        /// The number of filter bands of the filter bank.
        /// </summary>
        public const int NumberOfFilterBands = 12;

        /// <summary>
        /// The number of stimulation frames used in the SFB-driven envelope generation.
        /// </summary>
        public const int NumberOfSfbChannels = 6;

        /// <summary>
        /// The main oscillator rate in Hertz.
        /// </summary>
        public const double OscillatorRate = 2.4e6;

        /// <summary>
        /// The main oscillator tolerance as relative error = from -2.25 % to +2.25 %.   
        /// </summary>
        public const double OscillatorTolerance = 0.0225;

        /// <summary>
        /// The number of program banks.
        /// </summary>
        public const int NumberOfProgramBanks = 5;

        /// <summary>
        /// The length of the constant signal suppression weights.
        /// </summary>
        public const int CsssWeightLength = 8;

        /// <summary>
        /// Static values of the Opus4 ASIC automatic gain control (AGC).
        /// </summary>
        public static class AutomaticGainControl
        {
            /// <summary>
            /// The number of entries of the gain look-up table.
            /// </summary>
            public const int GainLookupTableSize = 128;

            /// <summary>
            /// The gain min value (hardware).
            /// </summary>
            public const double GainMinHW = 0.0;

            /// <summary>
            /// The gain max value (hardware).
            /// </summary>
            public const double GainMaxHW = 126.0;

            /// <summary>
            /// The compression range over all input levels in dB.
            /// </summary>
            public const double CompressionRangeDb = 52.0;

            /// <summary>
            /// The compression range used in dB.
            /// </summary>
            public const double CompressionRangeUsedDb = 19.0;

            /// <summary>
            /// Bypasses the AGC detector blocks do not update peak values; gain fixed to value in SD-Setting
            /// </summary>
            public const bool SwActive = false;

            /// <summary>
            /// Applied the volume as negative signal threshold value before exponential average.
            /// </summary>
            public const bool SwVolThrz = false;

            /// <summary>
            /// The MSB of the gain fast detector.
            /// </summary>
            public const bool GainFastMsb = false;

            /// <summary>
            /// The MSB of the gain slow detector.
            /// </summary>
            public const bool GainSlowtMsb = false;

            /// <summary>
            /// The gain value, if the non-linear gain compression is disabled. 
            /// </summary>
            public const double LinearGainDb = 0.0;

            /// <summary>
            /// The threshold value of the dont care bit to the attack threshold comparison.
            /// </summary>
            public const uint AddDontCareToAThr = 128U;

            /// <summary>
            /// The threshold value of the dont care bit to the K threshold comparison.
            /// </summary>
            public const uint AddDontCareToKThr = 128U;

            /// <summary>
            /// The detector coefficient values.
            /// </summary>
            public static int[] DetectorCoefficientValues = new int[]
            {
                181, 175, 136, 208, 204,  87,   81, 193, 170, 136,  216,  200,
                88,  86, 204, 179, 120, 223,  205,  79,  77, 212,  188,  105,
                228, 211,  69,  68, 218, 196,   90, 232, 215,  61,   60,  223,
                202,  81, 235, 219,  55,  54,
            };
        }

        /// <summary>
        /// Static values of the Opus4 ASIC noise reduction.
        /// </summary>
        public static class NoiseReduction
        {
            /// <summary>
            /// The number of filter coefficients.
            /// </summary>
            public const int NumberOfFilterCoefficients = 11;

            /// <summary>
            /// The number of noise reduction vs. SNR mappings.
            /// </summary>
            public const int NumberOfNrVsSnrMappings = 3;

            /// <summary>
            /// The number of slope control sections.
            /// </summary>
            public const int NumberOfScwplSections = 10;

            /// <summary>
            /// The default boundary frequency values for the slope control of the wind noise reduction.
            /// </summary>
            public static uint[] DefaultBoundaryFrequencies = new uint[] { 100, 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323, 8500 };
        }

        /// <summary>
        /// Static values of the Opus4 ASIC transient noise reduction.
        /// </summary>
        public static class TransientReduction
        {
            /// <summary>
            /// The number of internal filter low-level AGC bands.
            /// </summary>
            public const int NumberOfInternalFilterBands = 6;

            /// <summary>
            /// The number of used filter bands.
            /// </summary>
            public const int NumberOfUsedFilterBands = 3;

            /// <summary>
            /// The default center frequency values of the TNR filter bands. 
            /// </summary>
            public static int[] DefaultCenterFrequencies = new int[] { 1638, 2233, 3028, 4090, 5510, 7411 };
        }

        /// <summary>
        /// Static values of the Opus4 ASIC waveform stimulation.
        /// </summary>
        public static class Stimulation
        {
            /// <summary>
            /// The number of sequence RAM groups.
            /// </summary>
            public const int NumberOfSequenceRamGroups = 32;

            /// <summary>
            /// The group distance minimum at least 33.3us.
            /// </summary>
            public const double DesiredGroupDistanceMinimum = 33.3;

            /// <summary>
            /// The group distance maximum at most 36.7us.
            /// </summary>
            public const double DesiredGroupDistanceMaximum = 36.7;

            /// <summary>
            /// The group distance minimum hardware stimulation unit time.
            /// </summary>
            public const double GroupDistanceMinimum = 36.7;

            /// <summary>
            /// The maximum sequence RAM group time max=  426,666 us.
            /// </summary>
            public const double MaximumSequenceRamGroupTime = 426.66666666666667;

            /// <summary>
            /// The maximum relative frame rate error in ppm.
            /// </summary>
            public const double MaxRelativeFrameRateError = 3.0;

            /// <summary>
            /// The sequence RAM length.
            /// </summary>
            public const int SequenceRamLength = 192;

            /// <summary>
            /// The special group distance values in [bits]. 
            /// </summary>
            public static uint[] SpecialDistanceValuesInBits = new uint[] { 2, 5, 10 };
        }

        /// <summary>
        /// Static values of the CIC filter.
        /// </summary>
        public static class Cic
        {
            /// <summary>
            /// The number of the filter coefficients of the left and right filter.
            /// </summary>
            public const int LeftRightLength = 11;

            /// <summary>
            /// The number of the filter coefficients of the center filter.
            /// </summary>
            public const int CenterLength = 41;
        }

        /// <summary>
        /// Static values of the serial interfaces.
        /// </summary>
        public static class DatawordGenerator
        {
            /// <summary>
            /// Number of physical channels.
            /// </summary>
            public const int NumberOfPhysicalChannels = 16;
        }

        /// <summary>
        /// Static values of the filter bank module.
        /// </summary>
        public static class FilterBank
        {
            /// <summary>
            /// The number of filter coefficients per filter band.
            /// </summary>
            public const int NumberOfCoefficients = 29;
        }

        /// <summary>
        /// Static values of the maplaw module.
        /// </summary>
        public static class Maplaw
        {
            /// <summary>
            /// The lookup table size.
            /// </summary>
            public const int LookupTableSize = 128;

            /// <summary>
            /// Minimum compression height value.
            /// </summary>
            public const double MinSectionCompression = 0.0;

            /// <summary>
            /// Maximum compression height value.
            /// </summary>
            public const double MaxSectionCompression = 8500.0;
        }

        /// <summary>
        /// Static values of the zero-crossing detector.
        /// </summary>
        public static class ZeroCrossing
        {
            /// <summary>
            /// Number of zero-crossing modifiable channels.
            /// </summary>
            public const int NumberOfModifiableChannels = 6;
        }
    }
}
