/*
 * Passes on only events whose severity is at or above the set level, comparing enum values. It
 * returns null for the rest, which stops them in LoggerBlock.HandleEvent.
 */
using Welsarex.Core.Diagnostics.Events;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public class SeverityFilterBlock : LoggerBlock
    {
        public SeverityFilterBlock(SeverityLevel level)
        {
            SeverityLevel = level;
        }

        /// <summary>
        /// The level can be changed after construction and applies from the next event.
        /// </summary>
        public SeverityLevel SeverityLevel { get; set; }

        protected override ILogEvent ProcessEvent(ILogEvent logEvent)
        {
            return (logEvent.SeverityLevel >= SeverityLevel) ? logEvent : null;
        }
    }
}
