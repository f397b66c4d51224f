namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    /// <summary>
    /// Enumerates the window sizes that might be selected for low-pass RMS filtering when trying to detect the onset of a signal event.
    /// </summary>
    public enum ZcSmoothingMode
    {
        /// <summary>
        /// Represents a soft smoothing.
        /// </summary>
        Soft,

        /// <summary>
        /// Represents a medium smoothing.
        /// </summary>
        Moderate,

        /// <summary>
        /// Represents a strong smoothing.
        /// </summary>
        Strong,
    }
}
