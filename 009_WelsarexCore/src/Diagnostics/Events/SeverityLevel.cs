namespace Welsarex.Core.Diagnostics.Events
{
    /// <summary>
    /// An enumeration of available severity levels for a log event.
    /// </summary>
    public enum SeverityLevel
    {
        /// <summary>
        /// A debug event
        /// </summary>
        Debug,

        /// <summary>
        /// An informational event
        /// </summary>
        Info,

        /// <summary>
        /// A warning event
        /// </summary>
        Warning,

        /// <summary>
        /// An error event
        /// </summary>
        Error,

        /// <summary>
        /// A critical event
        /// </summary>
        Critical
    }
}
