namespace Dradedor.Legacy.Core.Fitting.Contracts.Audiograms
{
    /// <summary>
    /// Represents a state of the hearing levels
    /// </summary>
    public enum HearingLevelState
    {
        /// <summary>
        /// Represents a responsive state of the hearing levels
        /// </summary>
        Responsive,

        /// <summary>
        /// Represents a unresponsive state of the hearing levels
        /// </summary>
        Unresponsive,

        /// <summary>
        /// Represents a masked responsive state of the hearing levels
        /// </summary>
        MaskedResponsive,

        /// <summary>
        /// Represents a masked unresponsive state of the hearing levels
        /// </summary>
        MaskedUnresponsive
    }
}
