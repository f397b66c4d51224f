/*
 * Hands a microphone level snapshot to event subscribers as read-only doubles. Each property reads
 * the wrapped statistics object when it is accessed and stores no value of its own.
 */
using Dradedor.Core.Hardware.Processors.SystemChecks;
using System;

namespace Dradedor.Core.Hardware.Contracts.Services
{
    public class MicrophoneCheckUpdatedEventArgs : EventArgs
    {
        private readonly MicrophoneLevelStatistics statistics;

        /// <summary>
        /// Internal, so only code in this assembly can build these arguments from a statistics
        /// object.
        /// </summary>
        internal MicrophoneCheckUpdatedEventArgs(MicrophoneLevelStatistics statistics)
        {
            this.statistics = statistics;
        }

        public double FrontLevel => statistics.FrontLevel;

        public double BackLevel => statistics.BackLevel;

        public double LevelDifference => statistics.LevelDifference;

        public double MaxFrontLevel => statistics.MaxFrontLevel;

        public double MaxBackLevel => statistics.MaxBackLevel;

        public double MaxLevelDifference => statistics.MaxLevelDifference;
    }
}
