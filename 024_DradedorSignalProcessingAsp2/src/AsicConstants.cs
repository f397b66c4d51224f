using System.Collections.Generic;

namespace Dradedor.SignalProcessing.Asp2
{
    /// <summary>
    /// Fixed properties of the ASIC that the modules rely on.
    /// </summary>
    public static class AsicConstants
    {
        public const int NumberOfFilterBands = 12;
        public const int NumberOfSfbChannels = 6;

        public static class AutomaticGainControl
        {
            /// <summary>Fast/slow peak detector coefficients, three per detector setting.</summary>
            public static readonly IReadOnlyList<int> DetectorCoefficientValues = new[]
            {
                181, 175, 136, 208, 204, 87, 81, 193, 170,
                136, 216, 200, 88, 86, 204, 179, 120, 223, 205,
                79, 77, 212, 188, 105, 228, 211, 69, 68, 218,
                196, 90, 232, 215, 61, 60, 223, 202, 81, 235,
                219, 55, 54
            };
        }

        public static class NoiseReduction
        {
            /// <summary>
            /// Thirteen values, one more than NumberOfFilterBands, so consecutive pairs can bound
            /// each of the 12 bands.
            /// </summary>
            public static readonly IReadOnlyList<uint> DefaultBoundaryFrequencies = new uint[]
            {
                100, 198, 325, 491, 710, 999, 1383, 1893, 2574, 3483, 4698, 6323, 8500
            };
        }

        public static class TransientReduction
        {
            /// <summary>
            /// Six values, the same count as NumberOfSfbChannels.
            /// </summary>
            public static readonly IReadOnlyList<int> DefaultCenterFrequencies = new[] { 1638, 2233, 3028, 4090, 5510, 7411 };
        }

        public static class Stimulation
        {
            public static uint[] SpecialDistanceValuesInBits = { 2, 5, 10 };
        }
    }
}
