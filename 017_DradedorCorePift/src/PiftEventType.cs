namespace Dradedor.Core.Pift
{
    /// <summary>
    /// Defines a list of values of events that are triggered in this service.
    /// </summary>
    public enum PiftEventType
    {
        /// <summary>
        /// The coupling weak.
        /// </summary>
        CouplingWeak,

        /// <summary>
        /// The coupling poor.
        /// </summary>
        CouplingPoor,

        /// <summary>
        /// The coupling faint.
        /// </summary>
        CouplingFaint,

        /// <summary>
        /// The integrity failed.
        /// </summary>
        IntegrityFailed,

        /// <summary>
        /// The invalid serial number.
        /// </summary>
        InvalidSerialNumber,

        /// <summary>
        /// The progress.
        /// </summary>
        Progress,

        /// <summary>
        /// The no serial number.
        /// </summary>
        NoSerialNumber
    }
}
