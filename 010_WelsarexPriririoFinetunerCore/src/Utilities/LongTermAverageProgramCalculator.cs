/*
 * Converts an average program usage in minutes into logged minutes and into a usage ratio capped
 * at 1, both fixed once the constructor runs.
 */
namespace Welsarex.Priririo.Finetuner.Core.Utilities
{
    using System;
    using System.Linq;

    using Dradedor.Core.Utility.Common;

    using Hardware.Processors.Opus4.DataLogging;

    internal class LongTermAverageProgramCalculator
    {
        private const int LOGGING_INTERVAL_IN_MINUTES = 8;
        private const double MINUTES_PER_HOUR = 60d;
        private const double MAX_USAGE_RATIO = 1d;

        private readonly int _avgProgUsageMinutesInAllPrograms;
        private readonly double _avgProgUsageHoursInAllPrograms;

        public int AvgProgUsageMinutesInAllPrograms => this._avgProgUsageMinutesInAllPrograms;

        public double AvgProgUsageHoursInAllPrograms => this._avgProgUsageHoursInAllPrograms;

        internal LongTermAverageProgramCalculator(int avgProgUsageMinutesInAllPrograms, double avgProgUsageHoursInAllPrograms)
        {
            this._avgProgUsageMinutesInAllPrograms = avgProgUsageMinutesInAllPrograms;
            // The minutes field must be assigned first because AvgProgUsageLoggedMinutes reads it.
            // For example, 30 minutes gives 240 logged minutes, or 4 hours; with 8 hours passed in
            // the ratio is 0.5, while 2 hours would give 2, capped to 1. A zero hours argument
            // gives 0 instead of dividing.
            this._avgProgUsageHoursInAllPrograms = avgProgUsageHoursInAllPrograms.Equal(0.0d) ? 0.0d : Math.Min(this.AvgProgUsageLoggedMinutes / MINUTES_PER_HOUR / avgProgUsageHoursInAllPrograms, MAX_USAGE_RATIO);
        }

        public int AvgProgUsageLoggedMinutes => this.AvgProgUsageMinutesInAllPrograms * LOGGING_INTERVAL_IN_MINUTES;
    }
}
