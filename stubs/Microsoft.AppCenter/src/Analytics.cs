// Stand-in for Microsoft.AppCenter.Analytics' Analytics: keeps the enabled state and the tracked events in memory.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static readonly List<KeyValuePair<string, IDictionary<string, string>>> trackedEvents = new List<KeyValuePair<string, IDictionary<string, string>>>();
        static bool enabled = true;

        /// <summary>The events kept so far: name and properties.</summary>
        public static IReadOnlyList<KeyValuePair<string, IDictionary<string, string>>> TrackedEvents
        {
            get { lock (trackedEvents) return trackedEvents.ToArray(); }
        }

        public static Task SetEnabledAsync(bool isEnabled)
        {
            enabled = isEnabled;
            return Task.CompletedTask;
        }

        public static Task<bool> IsEnabledAsync()
        {
            return Task.FromResult(enabled);
        }

        /// <summary>Kept only once Analytics was started through AppCenter.Start and while it is enabled.</summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!enabled || !AppCenter.IsStarted(typeof(Analytics)))
                return;
            lock (trackedEvents)
                trackedEvents.Add(new KeyValuePair<string, IDictionary<string, string>>(name,
                    properties == null ? null : new Dictionary<string, string>(properties)));
        }
    }
}
