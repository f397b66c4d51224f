/*
 * Log record whose formatted form is timestamp, severity, source, event id and message joined by
 * pipes, with Message used as a composite format string when EventArgs holds values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Welsarex.Core.Diagnostics.Events
{
    public class LogEvent : ILogEvent
    {
        public SeverityLevel SeverityLevel { get; set; } = SeverityLevel.Info;
        public LogEventType LogEventType { get; set; }
        public DateTime TimeStamp { get; set; }
        public string EventSource { get; set; }
        public string Message { get; set; }
        public Dictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();
        public List<Object> EventArgs { get; set; } = new List<object>();
        public int EventId { get; set; }
        public SecurityFlags SecurityFlags { get; set; }

        public virtual string GetFormattedMessage(bool includeTimestamp, CultureInfo culture = null)
        {
            culture = culture ?? CultureInfo.InvariantCulture;

            // Message is formatted only when arguments exist, so braces in an argument-free
            // message stay literal; with arguments, {0} in Message takes the first one.
            string finalMessage = (EventArgs == null || !EventArgs.Any()) ? Message : string.Format(culture, Message, EventArgs.ToArray());
            // Without a timestamp the line starts with an empty field, as in " | Info | src | 0 |
            // text".
            string formattedTimestamp = includeTimestamp ? TimeStamp.ToString(culture) : "";
            return string.Format("{0} | {1} | {2} | {3} | {4}", formattedTimestamp, this.SeverityLevel, EventSource, EventId, finalMessage);
        }

        public virtual string GetFormattedMessage(CultureInfo culture = null)
        {
            return GetFormattedMessage(true, culture);
        }

        public LogEvent Clone()
        {
            // MemberwiseClone shares the collections, so both are copied to keep the clone's edits
            // apart, though the contained values stay shared.
            LogEvent retval = MemberwiseClone() as LogEvent;
            retval.Properties = new Dictionary<string, object>(Properties);
            retval.EventArgs = new List<object>(this.EventArgs);
            return retval;
        }
    }
}
