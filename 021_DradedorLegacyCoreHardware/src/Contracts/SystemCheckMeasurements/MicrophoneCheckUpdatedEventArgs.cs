using System;
using Dradedor.Legacy.Core.Hardware.SystemCheckMeasurements;

namespace Dradedor.Legacy.Core.Hardware.Contracts.SystemCheckMeasurements
{
    /// <summary>
    /// Event arguments for the MicrophoneCheckUpdated event of the IReceiveCoilService. Includes measurement values that are updated regularly
    /// </summary>
    public  class MicrophoneCheckUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// The properties below read this object each time they are called instead of copying the
        /// values, so they show its current values.
        /// </summary>
        private readonly MicrophoneLevelStatistics statistics;

        /// <summary>
        /// Constructor for the MicrophoneCheckUpdatedEventArgs class
        /// </summary>
        /// <param name="statistics">Object stats for the microphone check which include microphone levels in current and max post-fitting format.</param>
        public MicrophoneCheckUpdatedEventArgs(MicrophoneLevelStatistics statistics)
        {
            this.statistics = statistics;
        }

        /// <summary>
        /// The current level of the front microphone input, a number in the range 0-128 (2^(depth-1))
        /// </summary>
        public double FrontLevel => statistics.FrontLevel;

        /// <summary>
        /// The current level of the back microphone input, a number in the range 0-128 (2^(depth-1))
        /// </summary>
        public double BackLevel => statistics.BackLevel;

        /// <summary>
        /// The current difference between front and back microphone, which is: FrontLevel - BackLevel
        /// </summary>
        public double LevelDifference => statistics.LevelDifference;

        /// <summary>
        /// The maximal measured level of the front microphone, a number in the range 0-128 (2^(depth-1))
        /// </summary>
        public double MaxFrontLevel => statistics.MaxFrontLevel;

        /// <summary>
        /// The maximal measured level of the back microphone, a number in the range 0-128 (2^(depth-1))
        /// </summary>
        public double MaxBackLevel => statistics.MaxBackLevel;

        /// <summary>
        /// The maximal measured difference between front and back microphone, which is: MaxFrontLevel - MaxBackLevel
        /// </summary>
        public double MaxLevelDifference => statistics.MaxLevelDifference;
    }
}
