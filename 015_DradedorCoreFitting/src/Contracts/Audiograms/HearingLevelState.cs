namespace Dradedor.Core.Fitting.Contracts.Audiograms
{
    /// <summary>
    /// States related to the quality and reliability of the measured hearing levels.
    /// </summary>
    public enum HearingLevelState
    {
        /// <summary>
        /// The patient responded to the sound.
        /// </summary>
        Responsive,

        /// <summary>
        /// The patient did not respond to the sound.
        /// </summary>
        Unresponsive,

        /// <summary>
        /// The patient responded to the sound and masking noise was used to ensure reliability.
        /// </summary>
        MaskedResponsive,

        /// <summary>
        /// The patient did not respond to the sound and masking noise was used to ensure reliability.
        /// </summary>
        MaskedUnresponsive
    }
}
