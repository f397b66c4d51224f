/*
 * Keeps a single process-wide logger that turns the Debug, Info, Warning, Error and Critical calls
 * into LogEntry values and pushes each one to the subscribed observers. Every call goes through
 * Log, which drops the entry when logging is disabled or when its level is below
 * MinimumSeverityLevel, then stamps it with a time. Observers join through Subscribe and leave
 * through Unsubscribe or through the returned handle. The observer list is the state that all of
 * these share.
 */
using System;
using System.Collections.Generic;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public class PortableLogger : IObservable<LogEntry>
    {
        #region Singleton
        /// <summary>
        /// Created eagerly by the static initializer; the private constructor keeps other code from
        /// making a second instance.
        /// </summary>
        private static readonly PortableLogger instance = new PortableLogger();

        public static PortableLogger Instance
        {
            get
            {
                return instance;
            }
        } 
        #endregion

        #region Life Cycle
        private PortableLogger()
        {
            this.enabled = true;
            // Filtering starts at Error, so lower levels are discarded until a caller lowers
            // MinimumSeverityLevel.
            this.minimumSeverityLevel = SeverityLevel.Error;
            this.observerList = new List<IObserver<LogEntry>>();
        } 
        #endregion

        private readonly List<IObserver<LogEntry>> observerList;

        private bool enabled;
        /// <summary>
        /// Enables or disables the logging
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        private SeverityLevel minimumSeverityLevel;
        /// <summary>
        /// Lets you fitler the logging by severity levels
        /// </summary>
        public SeverityLevel MinimumSeverityLevel
        {
            get { return minimumSeverityLevel; }
            set { minimumSeverityLevel = value; }
        }

        /// <summary>
        /// Logs a message with the specified severity level
        /// </summary>
        private void Log(SeverityLevel severityLevel, string moduleName, string message)
        {
            if (!this.Enabled)
            {
                return;
            }

            // Compares the underlying enum values, so the order of SeverityLevel's members decides
            // what passes; an entry equal to the minimum is kept.
            if (severityLevel < MinimumSeverityLevel)
            {
                return;
            }

            // TimeStamp is local time from DateTime.Now, not UTC.
            var logEntry = new LogEntry
            {
                TimeStamp = DateTime.Now,
                SeverityLevel = severityLevel,
                Message = message,
                Module = moduleName
            };

            // Entries are delivered synchronously on the calling thread in subscription order;
            // only OnNext is called, so observers get no OnError or OnCompleted from this logger.
            foreach (var observer in this.observerList)
            {
                observer.OnNext(logEntry);
            }
        }

        public void Debug(string module, string message)
        {
            Log(SeverityLevel.Debug, module, message);
        }

        public void Info(string module, string message)
        {
            Log(SeverityLevel.Info, module, message);
        }

        public void Warning(string module, string message)
        {
            Log(SeverityLevel.Warning, module, message);
        }

        public void Error(string module, string message)
        {
            Log(SeverityLevel.Error, module, message);
        }
        
        public void Error(string module, Exception exception)
        {
            // Only the exception's Message is kept; its type and stack trace are not logged.
            Log(SeverityLevel.Error, module, exception.Message);
        }

        public void Critical(string module, string message)
        {
            Log(SeverityLevel.Critical, module, message);
        }
        
        public IDisposable Subscribe(IObserver<LogEntry> observer)
        {
            // A null or already subscribed observer gets null instead of a handle, so callers must
            // check for null before disposing.
            if (observer == null || observerList.Contains(observer))
            {
                return null;
            }

            observerList.Add(observer);

            // The handle wraps a callback that removes this same observer, matching an explicit
            // Unsubscribe.
            return new Disposer(() => Unsubscribe(observer));
        }

        public void Unsubscribe(IObserver<LogEntry> observer)
        {
            // Removing an observer that is not registered does nothing.
            this.observerList.Remove(observer);
        }
    }
}
