namespace Welsarex.Core.Diagnostics.Events
{
    /// <summary>An enumeration indicating types of logging event.</summary>
    public enum LogEventType
    {
        /// <summary>Indicates an ordinary log event.</summary>
        LogEvent,

        /// <summary>Indicates a tracking event.</summary>
        TrackingEvent,

        /// <summary>Indicates an exception event.</summary>
        ExceptionEvent,

        /// <summary>Indicates a timing event.</summary>
        TimingEvent,

        /// <summary>Indicates a page view event.</summary>
        PageViewEvent
    }
}
