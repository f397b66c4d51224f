namespace Welsarex.Core.Diagnostics.Tracking
{
    /// <summary>
    /// An interface that describes an analytics tracking service.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>Initialises the specified analytics as required by the
        /// implementing library.</summary>
        /// <param name="appTrackingId">The application tracking identifier.</param>
        /// <param name="dispatchPeriod">The dispatch period in seconds.</param>
        void Initialise(string appTrackingId, int dispatchPeriod);

        /// <summary>Tracks the specified event.</summary>
        /// <param name="category">The category.</param>
        /// <param name="action">The action.</param>
        /// <param name="label">The label.</param>
        /// <param name="value">The value.</param>
        void TrackEvent(string category, string action, string label, long value);

        /// <summary>Tracks the page view.</summary>
        /// <param name="pageName">Name of the page.</param>
        void TrackPageView(string pageName);

        /// <summary>Tracks the exception.</summary>
        /// <param name="exceptionMessage">The exception message.</param>
        /// <param name="isFatal">if set to <c>true</c> [is fatal].</param>
        void TrackException(string exceptionMessage, bool isFatal);

        /// <summary>Tracks the timing.</summary>
        /// <param name="category">The category.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="label">The label.</param>
        /// <param name="value">The value.</param>
        void TrackUserTiming(string category, string variable, string label, long value);
    }
}
