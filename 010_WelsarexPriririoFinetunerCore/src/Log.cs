namespace Welsarex.Priririo.Finetuner.Core
{
    using System;
    using Arendi.DotNETLibrary.Log;
    using Dradedor.Core.Utility.Logging;

    /// <summary>
    /// Adapter that forwards the BLE library's logging to the application log. Entries are filtered
    /// by Level first, and the name and formatter are not used in the output.
    /// </summary>
    class Log : ILog
    {
        /// <summary>
        /// Name of the log
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Notifies if an log entry has been written
        /// </summary>
        private EventHandler<LogWrittenEventArgs> _logWrittenEvent;

        /// <summary>
        /// Formatter for log output
        /// </summary>
        private readonly string _formatter = "{0} [{1}][{2}] {3}";

        /// <summary>
        /// Log level used for filtering
        /// </summary>
        private LogLevel _level = LogLevel.Warn;

        /// <summary>
        /// The name is only stored and exposed through Name; it is not added to the written
        /// messages.
        /// </summary>
        public Log(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Gets log name
        /// </summary>
        public string Name {
            get { return _name; }
        }

        /// <summary>
        /// Gets or sets the verbose level for the log. Log entries that are greater than this level will be omitted
        /// </summary>
        public LogLevel Level {
            get { return _level; }
            set { _level = value; }
        }

        /// <summary>
        /// Notifies if a new log entry has been written
        /// </summary>
        public event EventHandler<LogWrittenEventArgs> LogWritten {
            add { _logWrittenEvent += value; }
            remove { _logWrittenEvent -= value; }
        }

        #region Debug methods

        /// <summary>
        /// Calls message.ToString(), so a null message throws NullReferenceException instead of
        /// being logged.
        /// </summary>
        public void Debug(object message)
        {
            WriteLog(LogLevel.Debug, message.ToString());
        }

        /// <summary>
        /// The exception is dropped in WriteLog; only the message text reaches the application log.
        /// </summary>
        public void Debug(object message, Exception exception)
        {
            WriteLog(LogLevel.Debug, message.ToString(), exception);
        }

        public void DebugFormat(string format, object arg0)
        {
            WriteLog(LogLevel.Debug, format, arg0);
        }

        public void DebugFormat(string format, params object[] args)
        {
            WriteLog(LogLevel.Debug, format, args);
        }

        #endregion

        #region Error methods

        public void Error(object message)
        {
            WriteLog(LogLevel.Error, message.ToString());
        }

        public void Error(object message, Exception exception)
        {
            WriteLog(LogLevel.Error, message.ToString(), exception);
        }

        public void ErrorFormat(string format, object arg0)
        {
            WriteLog(LogLevel.Error, format, arg0);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            WriteLog(LogLevel.Error, format, args);
        }

        #endregion

        #region Fatal methods

        public void Fatal(object message)
        {
            WriteLog(LogLevel.Fatal, message.ToString());
        }

        public void Fatal(object message, Exception exception)
        {
            WriteLog(LogLevel.Fatal, message.ToString(), exception);
        }

        public void FatalFormat(string format, object arg0)
        {
            WriteLog(LogLevel.Fatal, format, arg0);
        }

        public void FatalFormat(string format, params object[] args)
        {
            WriteLog(LogLevel.Fatal, format, args);
        }

        #endregion

        #region Info methods

        public void Info(object message)
        {
            WriteLog(LogLevel.Info, message.ToString());
        }

        public void Info(object message, Exception exception)
        {
            WriteLog(LogLevel.Info, message.ToString(), exception);
        }

        public void InfoFormat(string format, object arg0)
        {
            WriteLog(LogLevel.Info, format, arg0);
        }

        public void InfoFormat(string format, params object[] args)
        {
            WriteLog(LogLevel.Info, format, args);
        }

        #endregion

        #region Warn methods

        public void Warn(object message)
        {
            WriteLog(LogLevel.Warn, message.ToString());
        }

        public void Warn(object message, Exception exception)
        {
            WriteLog(LogLevel.Warn, message.ToString(), exception);
        }

        public void WarnFormat(string format, object arg0)
        {
            WriteLog(LogLevel.Warn, format, arg0);
        }
        
        public void WarnFormat(string format, params object[] args)
        {
            WriteLog(LogLevel.Warn, format, args);
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Helper method that writes an entry into the log output
        /// </summary>
        /// <param name="level">log level of the entry</param>
        /// <param name="message">message of the entry</param>
        /// <param name="exception">exception details that should be logged (not used currently)</param>
        private void WriteLog(LogLevel level, string message, Exception exception = null)
        {
            // Do not log if the entry should be filtered
            if (level > Level)
                return;

            // The application log has no fatal level, so Fatal is written as Error. Any unknown
            // level is written as a warning.
            switch (level)
            {
                case LogLevel.Debug:
                    Dradedor.Core.Utility.Logging.LogManager.GetLogger(typeof(Log)).Debug(message);
                    break;
                case LogLevel.Error:
                    Dradedor.Core.Utility.Logging.LogManager.GetLogger(typeof(Log)).Error(message);
                    break;
                case LogLevel.Fatal:
                    Dradedor.Core.Utility.Logging.LogManager.GetLogger(typeof(Log)).Error(message);
                    break;
                case LogLevel.Info:
                    Dradedor.Core.Utility.Logging.LogManager.GetLogger(typeof(Log)).Information(message);
                    break;
                case LogLevel.Warn:
                default:
                    Dradedor.Core.Utility.Logging.LogManager.GetLogger(typeof(Log)).Warning(message);
                    break;
            }
        }

        /// <summary>
        /// Helper method to write a log entry with parameterization
        /// </summary>
        /// <param name="level">log level of the entry</param>
        /// <param name="format">format of the output (see also: <see cref="String.Format(String, Object)"/></param>
        /// <param name="arg0">argument</param>
        private void WriteLog(LogLevel level, string format, object arg0)
        {
            // string.Format runs before the level check in WriteLog, so even entries that get
            // filtered out still pay for formatting, and a bad format throws FormatException.
            WriteLog(level, string.Format(format, arg0));
        }

        /// <summary>
        /// Helper method to write a log entry with parameterization
        /// </summary>
        /// <param name="level">log level of the entry</param>
        /// <param name="format">format of the output (see also: <see cref="String.Format(String, Object)"/></param>
        /// <param name="args">arguments</param>
        private void WriteLog(LogLevel level, string format, params object[] args)
        {
            WriteLog(level, string.Format(format, args));
        }

        /// <summary>
        /// Helper method that formats an exception into a "readable" string
        /// </summary>
        /// <param name="exception">exception</param>
        /// <returns>formatted string that shows exception details</returns>
        private string FormatException(Exception exception)
        {
            // Throws if the exception is null.
            return exception.Message + "; StackTrace: " + exception.StackTrace;
        }

        #endregion
    }

    /// <summary>
    /// Every CreateLogger overload returns a new Log. Repository and assembly arguments are
    /// ignored, and a Type-based logger is named by its short Name.
    /// </summary>
    class LogProvider : ILogProvider
    {
        public ILog CreateLogger(string name)
        {
            return new Log(name);
        }

        public ILog CreateLogger(Type type)
        {
            return new Log(type.Name);
        }

        public ILog CreateLogger(System.Reflection.Assembly repositoryAssembly, string name)
        {
            return CreateLogger(name);
        }

        public ILog CreateLogger(System.Reflection.Assembly repositoryAssembly, Type type)
        {
            return CreateLogger(type);
        }

        public ILog CreateLogger(string repository, string name)
        {
            return CreateLogger(name);
        }

        public ILog CreateLogger(string repository, Type type)
        {
            return CreateLogger(type);
        }
    }
}
