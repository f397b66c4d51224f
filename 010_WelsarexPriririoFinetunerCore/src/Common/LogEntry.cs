using System;
using System.Globalization;
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    /// <summary>
    /// Mutable log record; GetFormattedMessage renders it as one pipe-separated line.
    /// </summary>
    [PublicAPI]
    public class LogEntry
    {
        private DateTime _timeStamp;

        /// <summary>
        /// Gets or sets the time stamp for the log
        /// </summary>
        public DateTime TimeStamp
        {
            get => _timeStamp;
            set => _timeStamp = value;
        }

        private SeverityLevel _severityLevel;

        /// <summary>
        /// Gets or sets the SeverityLevel for the log.
        /// </summary>
        public SeverityLevel SeverityLevel
        {
            get => _severityLevel;
            set => _severityLevel = value;
        }

        private string _module;

        /// <summary>
        /// Gets or sets the module information. In most cases it will be the type of the logger
        /// </summary>
        public string Module
        {
            get => _module;
            set => _module = value;
        }

        private string _message;

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message
        {
            get => _message;
            set => _message = value;
        }

        public string GetFormattedMessage(string dateFormat = null)
        {
            if(string.IsNullOrEmpty(dateFormat))
            {
                // Note that the pattern ends in a two-digit fraction of a second (ff).
                dateFormat = @"yyyy-MM-dd HH\:mm\:ss\.ff";
            }
            // Invariant culture keeps the line format the same across machine locales; the date
            // uses the caller's pattern or the default above.
            var logMessage = string.Format(CultureInfo.InvariantCulture, @"| {0} | {1} | {2} | {3}", TimeStamp.ToString(dateFormat), SeverityLevel, Module, Message);

            return logMessage;
        }
    }
}
