using System;

namespace Welsarex.Core.Diagnostics.Events
{
    /// <summary>
    /// AnalyticsBlock uses only Message and the IsFatal property; the Exception object is kept for
    /// other consumers.
    /// </summary>
    public class ExceptionEvent : LogEvent
    {
        /// <summary>
        /// The exception that was logged.
        /// </summary>
        public Exception Exception { get; set; }
    }
}
