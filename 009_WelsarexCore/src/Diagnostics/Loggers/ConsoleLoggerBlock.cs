/*
 * Writes each event's formatted message as one console line and returns the event, so observers
 * still get it.
 */
using System;
using Welsarex.Core.Diagnostics.Events;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public class ConsoleLoggerBlock : LoggerBlock
    {
        protected override ILogEvent ProcessEvent(ILogEvent logEvent)
        {
            Console.WriteLine(logEvent.GetFormattedMessage());
            return logEvent;
        }
    }
}
