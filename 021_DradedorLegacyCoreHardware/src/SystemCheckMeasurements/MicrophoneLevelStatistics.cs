/*
 * Converts a pair of raw front and back microphone values into levels and keeps running maxima
 * across readings. Each instance is immutable: a new one is built from the current values and the
 * previous instance. The parameterless constructor seeds the maxima at zero.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Legacy.Core.Utility.Common;
using System;

namespace Dradedor.Legacy.Core.Hardware.SystemCheckMeasurements
{
    public class MicrophoneLevelStatistics
    {
        private const double powCorr = 18.06179973983887;
        private const double dBFStodBSPL = 122.5;

        private static readonly FloatComparer comparer = new FloatComparer();

        public MicrophoneLevelStatistics()
        {
            this.MaxFrontLevel = 0.0;
            this.MaxBackLevel = 0.0;
            this.MaxLevelDifference = 0.0;
        }
        public MicrophoneLevelStatistics(MicrophoneLevels currentLevels, MicrophoneLevelStatistics previousStatistics)
        {
            // Values at or below zero are rejected because the logarithm needs a positive
            // argument. MicrophoneCheck counts this exception as a failed read.
            if (comparer.LessEqual(currentLevels.FrontValue, 0.0) || comparer.LessEqual(currentLevels.BackValue, 0.0))
            {
                throw new InvalidOperationException("Microphone level values are out of range.");
            }

            // The level is 10·log10(value) plus the two constant offsets, so a value of 1 gives 0
            // + 18.06 + 122.5 ≈ 140.56.
            this.FrontLevel = 10 * Math.Log10(currentLevels.FrontValue) + powCorr + dBFStodBSPL;
            this.BackLevel = 10 * Math.Log10(currentLevels.BackValue) + powCorr + dBFStodBSPL;
            this.LevelDifference = Math.Abs(this.FrontLevel - this.BackLevel);

            // Each maximum compares only the current level with the previous maximum, so it
            // carries the peak across the whole chain of instances.
            this.MaxFrontLevel = Math.Max(this.FrontLevel, previousStatistics.MaxFrontLevel);
            this.MaxBackLevel = Math.Max(this.BackLevel, previousStatistics.MaxBackLevel);
            this.MaxLevelDifference = Math.Max(this.LevelDifference, previousStatistics.MaxLevelDifference);
        }

        public double FrontLevel { get; }
        public double BackLevel { get; }
        public double LevelDifference { get; }
        public double MaxFrontLevel { get; }
        public double MaxBackLevel { get; }
        public double MaxLevelDifference { get; }
    }
}
