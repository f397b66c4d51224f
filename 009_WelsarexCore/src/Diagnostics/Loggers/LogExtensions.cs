/*
 * Gives LoggerBlock one-call methods for each severity level. Each builds an event stamped with
 * local time and hands it to the block's HandleEvent, which starts it down the chain. The
 * message-based methods build plain LogEvent events with their arguments kept apart from the
 * message, so AnalyticsBlock sends nothing for them. The Error overload that takes an exception
 * instead builds an ExceptionEvent with an IsFatal property, which AnalyticsBlock reports.
 */
using System;
using System.Collections.Generic;
using Welsarex.Core.Diagnostics.Events;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public static class LogExtensions
    {
        /// <summary>
        /// The arguments are copied into a new list and are not formatted here. Formatting happens
        /// later, for example with string.Format in EncrypterBlock, so the placeholders in the
        /// message must match the number of arguments. Passing a null array explicitly makes the
        /// List constructor throw ArgumentNullException.
        /// </summary>
        public static void Debug(this LoggerBlock logger, string source, string message, params object[] args)
        {
            var debugEvent = new LogEvent() {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Debug,
                Message = message,
                EventSource = source,
                EventArgs = new List<object>(args),
                LogEventType = LogEventType.LogEvent
            };
            logger.HandleEvent(debugEvent);
        }

        public static void Info(this LoggerBlock logger, string source, string message, params object[] args)
        {
            var infoEvent = new LogEvent() {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Info,
                Message = message,
                EventSource = source,
                EventArgs = new List<object>(args),
                LogEventType = LogEventType.LogEvent
            };
            logger.HandleEvent(infoEvent);
        }

        public static void Warning(this LoggerBlock logger, string source, string message, params object[] args)
        {
            var warningEvent = new LogEvent() {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Warning,
                Message = message,
                EventSource = source,
                EventArgs = new List<object>(args),
                LogEventType = LogEventType.LogEvent
            };
            logger.HandleEvent(warningEvent);
        }

        public static void Error(this LoggerBlock logger, string source, string message, params object[] args)
        {
            var errorEvent = new LogEvent() {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Error,
                Message = message,
                EventSource = source,
                EventArgs = new List<object>(args),
                LogEventType = LogEventType.LogEvent
            };

            logger.HandleEvent(errorEvent);
        }

        /// <summary>
        /// Builds the same event as TrackException, except that the exception and source are not
        /// checked for null first. Reading exception.Message means a null exception throws
        /// NullReferenceException here.
        /// </summary>
        public static void Error(this LoggerBlock logger, string source, Exception exception, bool isFatal)
        {
            var errorEvent = new ExceptionEvent()
            {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Error,
                Message = exception.Message,
                EventSource = source,
                Exception = exception,
                LogEventType = LogEventType.ExceptionEvent
            };

            // AnalyticsBlock reads this key with a bool cast, so it must be stored as a bool.
            errorEvent.Properties["IsFatal"] = isFatal;

            logger.HandleEvent(errorEvent);
        }

        /// <summary>
        /// Builds the same event as Error with a message, but at Critical severity.
        /// </summary>
        public static void Critical(this LoggerBlock logger, string source, string message, params object[] args)
        {
            var errorEvent = new LogEvent() {
                TimeStamp = DateTime.Now,
                SeverityLevel = SeverityLevel.Critical,
                Message = message,
                EventSource = source,
                EventArgs = new List<object>(args),
                LogEventType = LogEventType.LogEvent
            };

            logger.HandleEvent(errorEvent);
        }
    }
}
