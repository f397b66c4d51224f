using System.Threading.Tasks;
using System.Collections.Concurrent;
using Welsarex.Core.Diagnostics.Events;

namespace Welsarex.Core.Diagnostics.Loggers
{
    /// <summary>
    /// Callers get an immediate return, and events are forwarded in order on a single background
    /// task.
    /// </summary>
    public class SourceLoggerBlock : LoggerBlock
    {
        BlockingCollection<ILogEvent> events = new BlockingCollection<ILogEvent>();

        public SourceLoggerBlock()
        {
            Task.Run(() =>
            {
                while (!events.IsCompleted)
                {
                    // Take blocks until an event arrives. The collection is never completed here,
                    // so the loop runs for the life of the process.
                    var logEvent = events.Take();

                    // Base HandleEvent is called directly, because the overridden method would
                    // only re-queue the event.
                    // A failing observer must not end the loop, or later events would never be forwarded.
                    try
                    {
                        base.HandleEvent(logEvent);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            });
        }

        protected override ILogEvent ProcessEvent(ILogEvent logEvent)
        {
            return logEvent;
        }

        /// <summary>
        /// The returned event is the unprocessed input, because processing happens later on the
        /// background task.
        /// </summary>
        public override ILogEvent HandleEvent(ILogEvent logEvent)
        {
            events.Add(logEvent);
            return logEvent;
        }
    }
}
