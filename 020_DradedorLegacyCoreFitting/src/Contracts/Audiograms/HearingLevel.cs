namespace Dradedor.Legacy.Core.Fitting.Contracts.Audiograms
{
    /// <summary>
    /// Represents a hearing levels.
    /// </summary>
    public class HearingLevel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HearingLevel"/> class.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <param name="loudness">The loudness.</param>
        /// <param name="state">The state.</param>
        public HearingLevel(int frequency, int loudness, HearingLevelState state)
        {
            // Frequency and loudness are stored without range or unit checks.
            Frequency = frequency;
            Loudness = loudness;
            State = state;
        }

        /// <summary>
        /// Gets the frequency.
        /// </summary>
        public int Frequency { get; }

        /// <summary>
        /// Gets the loudness.
        /// </summary>
        public int Loudness { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public HearingLevelState State { get; }
    }
}
