namespace Dradedor.Core.Fitting.Contracts.Audiograms
{
    /// <summary>
    /// Data point describing hearing loudness of the patient at a specific frequency.
    /// </summary>
    public class HearingLevel
    {
        /// <summary>
        /// No range checks are made here. A negative frequency or loudness, or a state that is not
        /// a defined enum value, is stored unchanged.
        /// </summary>
        public HearingLevel(int frequency, int loudness, HearingLevelState state)
        {
            Frequency = frequency;
            Loudness = loudness;
            State = state;
        }

        /// <summary>
        /// Measured hearing frequency in Hertz.
        /// </summary>
        public int Frequency { get; }

        /// <summary>
        /// Loudness of the hearing in decibels Hearing Level (dB HL).
        /// </summary>
        public int Loudness { get; }

        /// <summary>
        /// Reference for how the test was carried out and other states related to the test.
        /// </summary>
        public HearingLevelState State { get; }
    }
}
