namespace Welsarex.Core.Diagnostics.Events
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// An interface representing the storage and retrieval of information about
    /// a log event.
    /// </summary>
    public interface ILogEvent
    {
        /// <summary>
        /// Gets or sets the type of event.
        /// </summary>
        /// <value>The type of the event.</value>
        LogEventType LogEventType { get; set; }

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        DateTime TimeStamp { get; set; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        LogEvent Clone();

        /// <summary>
        /// Gets or sets the level of the severity.
        /// </summary>
        /// <value>The level of the severity.</value>
        SeverityLevel SeverityLevel { get; set; }

        /// <summary>
        /// Gets or sets the event source that created this event.
        /// </summary>
        /// <value>The category.</value>
        string EventSource { get; set; }

        /// <summary>
        /// Gets or sets a message associated with the event.
        /// </summary>
        /// <value>The message.</value>
        string Message { get; set; }

        /// <summary>
        /// Gets or sets the event id.
        /// </summary>
        /// <value>The event id.</value>
        int EventId { get; set; }

        /// <summary>
        /// Gets or sets the properties of the event.
        /// </summary>
        /// <value>The properties.</value>
        Dictionary<string, object> Properties { get; set; }

        /// <summary>
        /// Gets or sets the flags applied to this event.
        /// </summary>
        /// <value>The security flags.</value>
        SecurityFlags SecurityFlags { get; set; }

        /// <summary>
        /// Gets or sets the event arguments.
        /// </summary>
        /// <value>The event arguments.</value>
        List<object> EventArgs { get; set; }

        /// <summary>Gets the formatted message.</summary>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>
        string GetFormattedMessage(CultureInfo culture = null);

        /// <summary>Gets the formatted message.</summary>
        /// <param name="includeTimestamp">if set to <c>true</c> [include timestamp].</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.String.</returns>
        string GetFormattedMessage(bool includeTimestamp, CultureInfo culture = null);
    }
}
