/*
 * Builds the log events that AnalyticsBlock turns into analytics calls: tracking, timing,
 * exception and page-view events. Each event carries its values in Properties under the keys
 * AnalyticsBlock reads. The string arguments go through ThrowIfNull before the event is built.
 * Each event is then stamped with local time and handed to the given block's HandleEvent. The
 * message text is a readable summary for text loggers; on the analytics side only the properties
 * are used, except for exceptions, whose message is sent.
 */
using System;
using Welsarex.Core.Diagnostics.Events;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public static class TrackingExtensions
    {
        public static void TrackEvent(this LoggerBlock logger,
                                        int eventId,
                                        string category, string name, string label, long value)
        {
            category.ThrowIfNull(nameof(category));
            name.ThrowIfNull(nameof(name));
            label.ThrowIfNull(nameof(label));

            // Example: eventId 7 with category "ui", name "click" and label "ok" gives "Tracking
            // Event: [7][ui][click][ok]". The value is left out of this message but included in
            // the timing message.
            var message = $"Tracking Event: [{eventId}][{category}][{name}][{label}]";

            // Tracking, timing and page-view events are raised at Warning severity, so a
            // SeverityFilterBlock set to Warning passes them. EventSource is not set on these
            // events.
            var trackEvent = new LogEvent() {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Warning,
                Message = message,
                EventId = eventId,
                LogEventType = LogEventType.TrackingEvent
            };

            trackEvent.Properties["Category"] = category;
            trackEvent.Properties["Name"] = name;
            trackEvent.Properties["Label"] = label;
            // The value is stored as a boxed long, which matches the (long) cast in
            // AnalyticsBlock.
            trackEvent.Properties["Value"] = value;

            logger.HandleEvent(trackEvent);
        }

        public static void TrackTiming(this LoggerBlock logger,
                                       int eventId,
                                       string category, string name, string label, long value)
        {
            category.ThrowIfNull(nameof(category));
            name.ThrowIfNull(nameof(name));
            label.ThrowIfNull(nameof(label));

            // Example: eventId 7 with "load", "page", "home" and 250 gives "Timing Event:
            // [7][load][page][home][250]".
            var message = $"Timing Event: [{eventId}][{category}][{name}][{label}][{value}]";


            var trackEvent = new LogEvent()
            {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Warning,
                Message = message,
                EventId = eventId,
                LogEventType = LogEventType.TimingEvent
            };

            trackEvent.Properties["Category"] = category;
            trackEvent.Properties["Name"] = name;
            trackEvent.Properties["Label"] = label;
            trackEvent.Properties["Value"] = value;

            logger.HandleEvent(trackEvent);
        }

        /// <summary>
        /// Builds the same ExceptionEvent as LogExtensions.Error with an exception, but checks the
        /// source and the exception first.
        /// </summary>
        public static void TrackException(this LoggerBlock logger, string source, Exception exception, bool isFatal)
        {
            source.ThrowIfNull(nameof(source));
            exception.ThrowIfNull(nameof(exception));

            var exceptionLogEvent = new ExceptionEvent()
            {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Error,
                Message = exception.Message,
                EventSource = source,
                Exception = exception,
                LogEventType = LogEventType.ExceptionEvent
            };

            exceptionLogEvent.Properties["IsFatal"] = isFatal;

            logger.HandleEvent(exceptionLogEvent);
        }

        public static void TrackPageView(this LoggerBlock logger, int eventId, string pageName)
        {
            pageName.ThrowIfNull(nameof(pageName));

            var message = $"Page view for page: {pageName}";

            var pageViewEvent = new LogEvent()
            {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Warning,
                Message = message,
                EventId = eventId,
                LogEventType = LogEventType.PageViewEvent
            };

            // AnalyticsBlock.HandlePageViewEvent reads this key.
            pageViewEvent.Properties["PageName"] = pageName;

            logger.HandleEvent(pageViewEvent);
        }
    }
}
