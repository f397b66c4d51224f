/*
 * Holds one measurement's front and back levels in dB, their difference and the running maximum of
 * each. Each AddLevels call returns a new instance built from the previous maxima and never
 * changes the current one.
 */
using System;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.SystemChecks
{
    internal class MicrophoneLevelStatistics
    {
        private const double powCorr = 18.06179973983887d;
        private const double dBFStodBSPL = 111.5d;

        private MicrophoneLevelStatistics(double frontLevel, double backLevel, double levelDifference,
            double maxFrontLevel, double maxBackLevel, double maxLevelDifference)
        {
            FrontLevel = frontLevel;
            BackLevel = backLevel;
            LevelDifference = levelDifference;
            MaxFrontLevel = maxFrontLevel;
            MaxBackLevel = maxBackLevel;
            MaxLevelDifference = maxLevelDifference;
        }

        public MicrophoneLevelStatistics() : this(0, 0, 0, 0, 0, 0)
        {
        }

        public MicrophoneLevelStatistics AddLevels(MicrophoneLevels currentLevels)
        {
            // Clamping keeps the logarithm finite: values at or below zero become double.Epsilon,
            // and values above 1 become 1. Example: a value of 0.01 gives -20 + 18.06 + 111.5,
            // about 109.56, and a value of 1 gives about 129.56.
            double frontDBSPL = 10.0d * Math.Log10(DoubleExtensions.Clamp(currentLevels.FrontValue, double.Epsilon, 1.0d)) + powCorr +
                                dBFStodBSPL;
            double backDBSPL = 10.0d * Math.Log10(DoubleExtensions.Clamp(currentLevels.BackValue, double.Epsilon, 1.0d)) + powCorr +
                               dBFStodBSPL;
            double levelDifferenceDB = Math.Abs(frontDBSPL - backDBSPL);

            // Maxima start at 0 from the default constructor, so a level below 0 dB never becomes
            // a maximum.
            return new MicrophoneLevelStatistics(frontDBSPL, backDBSPL,
                levelDifferenceDB, Math.Max(frontDBSPL, MaxFrontLevel), Math.Max(backDBSPL, MaxBackLevel),
                Math.Max(levelDifferenceDB, MaxLevelDifference));
        }

        public double FrontLevel { get; }
        public double BackLevel { get; }
        public double LevelDifference { get; }
        public double MaxFrontLevel { get; }
        public double MaxBackLevel { get; }
        public double MaxLevelDifference { get; }
    }
}
