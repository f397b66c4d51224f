/*
 * Adapts the ILoggerFactory interface to loggers tagged with the requested type's name. Each
 * plain-string and exception overload builds a display message and hands it to the private Log
 * method with the matching LogLevelAdapter value. The overloads taking format arguments or an
 * ILogMessage return without calling Log. Exception text always comes from GetExceptionMessage,
 * which joins the exception message and stack trace.
 */
using System;
using Dradedor.Core.Utility.Logging;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
	class LoggerFactoryAdapter : ILoggerFactory
    {
		/// <summary>
		/// Each call creates a new adapter for the given type.
		/// </summary>
		public ILogger CreateLogger(Type type) => new LoggerAdapter(type);
    }

#pragma warning disable CS0618 // Type or member is obsolete
    class LoggerAdapter : ILogger
    {
        private readonly string _logTag;
        private readonly string _callerLocation = " @ {filepath:l} Line: {line:0000} (caller: {member})";

        public LoggerAdapter(Type type)
        {
            // Only the simple type name, without namespace, becomes the tag; a null type throws
            // here.
            _logTag = type.Name;
        }

        /// <summary>
        /// One level per ILogger method group, passed to Log so a single sink serves all of them.
        /// </summary>
        private enum LogLevelAdapter
        {
            Debug,
            Error,
            Information,
            Warning
        }
        
        #region private void Log(LogLevelAdapter logLevelAdapter, string message)

        /// <summary>
        /// Receives every display message built by the public overloads, together with its level.
        /// </summary>
        private void Log(LogLevelAdapter logLevelAdapter, string message)
        {
        }

        #endregion

        #region ILogger

        #region Debug info

        public void Debug(string message)
        {
            // The message is passed through unchanged, including null.
            var displayMessage = message;
            
            Log(LogLevelAdapter.Debug, displayMessage);
        }

        public void Debug(string message, Exception exception)
        {
            // For example, message "Save failed" with an exception whose Message is "Disk full"
            // gives "Save failed | Error: Disk full | StackTrace: ..."; the exception must be
            // non-null.
            var displayMessage = $"{message} | Error: {GetExceptionMessage(exception)}";

            Log(LogLevelAdapter.Debug, displayMessage);
        }

        /// <summary>
        /// Unlike the single-string overload, this one neither substitutes the arguments nor calls
        /// Log.
        /// </summary>
        public void Debug(string message, params object[] arguments)
        {
            // Ignore arguments
        }

        /// <summary>
        /// The ILogMessage overloads have empty bodies for every level.
        /// </summary>
        public void Debug(ILogMessage message) { }
        public void Debug(ILogMessage message, Exception exception) { }
        public void Debug(ILogMessage message, params object[] arguments) { }

        public void Debug(Exception exception)
        {
            // A null exception throws inside GetExceptionMessage before anything reaches Log.
            var displayMessage = GetExceptionMessage(exception) ?? "";
            Log(LogLevelAdapter.Debug, displayMessage);
        }

        #endregion

        #region Error

        public void Error(string message)
        {
            var displayMessage = message;

            Log(LogLevelAdapter.Error, displayMessage);
        }

        public void Error(string message, Exception exception)
        {
            // Same format as the Debug overload, differing only in the level passed to Log.
            var displayMessage = $"{message} | Error: {GetExceptionMessage(exception)}";

            Log(LogLevelAdapter.Error, displayMessage);
        }

        /// <summary>
        /// Returns without calling Log, as for the Debug group.
        /// </summary>
        public void Error(string message, params object[] arguments)
        {
            // Ignore arguments
        }

        public void Error(ILogMessage message) { }
        public void Error(ILogMessage message, Exception exception) { }
        public void Error(ILogMessage message, params object[] arguments) { }

        public void Error(Exception exception)
        {
            // Logs the exception text alone, with no caller message in front.
            var displayMessage = GetExceptionMessage(exception) ?? "";
            Log(LogLevelAdapter.Error, displayMessage);
        }

        #endregion

        #region Information

        public void Information(string message)
        {
            var displayMessage = message;

            Log(LogLevelAdapter.Information, displayMessage);
        }

        public void Information(string message, Exception exception)
        {
            // Information messages use the same " | Error: " separator as the other levels.
            var displayMessage = $"{message} | Error: {GetExceptionMessage(exception)}";

            Log(LogLevelAdapter.Information, displayMessage);
        }

        /// <summary>
        /// Returns without calling Log, as for the Debug group.
        /// </summary>
        public void Information(string message, params object[] arguments)
        {
            // Ignore arguments
        }

        public void Information(ILogMessage message) { }
        public void Information(ILogMessage message, Exception exception) { }
        public void Information(ILogMessage message, params object[] arguments) { }

        public void Information(Exception exception)
        {
            var displayMessage = GetExceptionMessage(exception) ?? "";
            Log(LogLevelAdapter.Information, displayMessage);
        }

        #endregion

        #region Warning

        public void Warning(string message)
        {
            var displayMessage = message;

            Log(LogLevelAdapter.Warning, displayMessage);
        }

        public void Warning(string message, Exception exception)
        {
            // Same "message | Error: details" format as the other levels.
            var displayMessage = $"{message} | Error: {GetExceptionMessage(exception)}";

            Log(LogLevelAdapter.Warning, displayMessage);
        }

        /// <summary>
        /// Returns without calling Log, as for the Debug group.
        /// </summary>
        public void Warning(string message, params object[] arguments)
        {
            // Ignore arguments
        }

        public void Warning(ILogMessage message) { }
        public void Warning(ILogMessage message, Exception exception) { }
        public void Warning(ILogMessage message, params object[] arguments) { }

        public void Warning(Exception exception)
        {
            var displayMessage = GetExceptionMessage(exception) ?? "";

            Log(LogLevelAdapter.Warning, displayMessage);
        }

        #endregion

        #endregion

        /// <summary>
        /// Builds "Message | StackTrace: trace". StackTrace is null for an exception that was never
        /// thrown, leaving the text after the label empty, and a null exception throws.
        /// </summary>
        private string GetExceptionMessage(Exception exception)
        {
            return $"{exception.Message} | StackTrace: {exception.StackTrace}";
        }
    }
}
