/*
 * Sends tracking, page-view, timing and exception log events to an analytics service, then passes
 * every event on unchanged to the blocks subscribed to it. The constructor initialises the service
 * with the tracking id and dispatch period before any event arrives. ProcessEvent switches on the
 * event type, and each handler reads its values from the event's Properties under the keys the
 * tracking extension methods store. Plain log events, and any type not listed, reach no analytics
 * call.
 */
using Welsarex.Core.Diagnostics.Events;
using Welsarex.Core.Diagnostics.Tracking;
using Welsarex.Core.Services;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public class AnalyticsBlock : LoggerBlock
    {
        private IAnalyticsService analyticsService;

        /// <summary>
        /// When no service is passed, one is taken from the ServiceLocator, and Initialise runs
        /// here once, so the service is set up before the first event is handled.
        /// </summary>
        public AnalyticsBlock(string appTrackingId, int dispatchPeriod, IAnalyticsService analyticsService = null)
        {
            this.analyticsService = analyticsService ?? ServiceLocator.GetService<IAnalyticsService>();

            this.analyticsService.Initialise(appTrackingId, dispatchPeriod);
        }

        protected override ILogEvent ProcessEvent(ILogEvent logEvent)
        {
            switch (logEvent.LogEventType)
            {
                case LogEventType.TrackingEvent:
                    HandleTrackingEvent(logEvent);
                    break;
                case LogEventType.PageViewEvent:
                    HandlePageViewEvent(logEvent);
                    break;
                case LogEventType.TimingEvent:
                    HandleTimingEvent(logEvent);
                    break;
                case LogEventType.ExceptionEvent:
                    HandleExceptionEvent(logEvent);
                    break;
                case LogEventType.LogEvent:
                    break;
            }

            // The same event is returned after any handler runs, so observers further down the
            // chain still receive it.
            return logEvent;
        }

        private void HandlePageViewEvent(ILogEvent logEvent)
        {
            // Reads the page name that TrackPageView stores under this key.
            var name = logEvent.Properties["PageName"].ToString();

            analyticsService.TrackPageView(name);
        }

        private void HandleTrackingEvent(ILogEvent logEvent)
        {
            var category = logEvent.Properties["Category"].ToString();
            var eventName = logEvent.Properties["Name"].ToString();
            var label = logEvent.Properties["Label"].ToString();
            // The unboxing cast succeeds only if the stored value is a boxed long, which is how
            // TrackEvent and TrackTiming store it; a boxed int here would throw
            // InvalidCastException.
            var value = (long)logEvent.Properties["Value"];

            analyticsService.TrackEvent(category, eventName, label, value);
        }

        private void HandleTimingEvent(ILogEvent logEvent)
        {
            var category = logEvent.Properties["Category"].ToString();
            var eventName = logEvent.Properties["Name"].ToString();
            var label = logEvent.Properties["Label"].ToString();
            var value = (long)logEvent.Properties["Value"];

            analyticsService.TrackUserTiming(category, eventName, label, value);
        }

        private void HandleExceptionEvent(ILogEvent logEvent)
        {
            // Both Error with an exception and TrackException store IsFatal as a bool. Only the
            // event message goes to the service, not the exception object.
            var isFatal = (bool)logEvent.Properties["IsFatal"];

            analyticsService.TrackException(logEvent.Message, isFatal);
        }
    }
}
