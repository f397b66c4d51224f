// Stand-in for the Arendi .NET library's logging (namespace Log): loggers with a level filter that
// raise LogWritten for each entry they keep and write it to System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.Reflection;

namespace Arendi.DotNETLibrary.Log
{
    /// <summary>From most to least severe; a log keeps entries up to its Level and drops those greater.</summary>
    public enum LogLevel
    {
        Fatal,
        Error,
        Warn,
        Info,
        Debug
    }

    public class LogWrittenEventArgs : EventArgs
    {
        public LogWrittenEventArgs(string name, LogLevel level, string message, Exception exception)
        {
            Name = name;
            Level = level;
            Message = message;
            Exception = exception;
        }

        public string Name { get; }
        public LogLevel Level { get; }
        public string Message { get; }
        public Exception Exception { get; }
    }

    public interface ILog
    {
        string Name { get; }
        LogLevel Level { get; set; }
        event EventHandler<LogWrittenEventArgs> LogWritten;
        void Debug(object message);
        void Debug(object message, Exception exception);
        void DebugFormat(string format, object arg0);
        void DebugFormat(string format, params object[] args);
        void Info(object message);
        void Info(object message, Exception exception);
        void InfoFormat(string format, object arg0);
        void InfoFormat(string format, params object[] args);
        void Warn(object message);
        void Warn(object message, Exception exception);
        void WarnFormat(string format, object arg0);
        void WarnFormat(string format, params object[] args);
        void Error(object message);
        void Error(object message, Exception exception);
        void ErrorFormat(string format, object arg0);
        void ErrorFormat(string format, params object[] args);
        void Fatal(object message);
        void Fatal(object message, Exception exception);
        void FatalFormat(string format, object arg0);
        void FatalFormat(string format, params object[] args);
    }

    public interface ILogProvider
    {
        ILog CreateLogger(string name);
        ILog CreateLogger(Type type);
        ILog CreateLogger(Assembly repositoryAssembly, string name);
        ILog CreateLogger(Assembly repositoryAssembly, Type type);
        ILog CreateLogger(string repository, string name);
        ILog CreateLogger(string repository, Type type);
    }

    public static class LogManager
    {
        /// <summary>Where new loggers come from; the library's own loggers unless set.</summary>
        public static ILogProvider LogProvider { get; set; } = new NLogProvider();

        public static ILog GetLogger(string name) => LogProvider.CreateLogger(name);
    }

    /// <summary>The provider the library ships for NLog; here its loggers write to Trace (no NLog is used).</summary>
    public class NLogProvider : ILogProvider
    {
        public ILog CreateLogger(string name) => new Logger(name);
        public ILog CreateLogger(Type type) => new Logger(type.FullName);
        public ILog CreateLogger(Assembly repositoryAssembly, string name) => CreateLogger(name);
        public ILog CreateLogger(Assembly repositoryAssembly, Type type) => CreateLogger(type);
        public ILog CreateLogger(string repository, string name) => CreateLogger(name);
        public ILog CreateLogger(string repository, Type type) => CreateLogger(type);
    }

    internal sealed class Logger : ILog
    {
        public Logger(string name) => Name = name;

        public string Name { get; }
        public LogLevel Level { get; set; } = LogLevel.Warn;
        public event EventHandler<LogWrittenEventArgs> LogWritten;

        public void Debug(object message) => Write(LogLevel.Debug, null, () => Convert.ToString(message));
        public void Debug(object message, Exception exception) => Write(LogLevel.Debug, exception, () => Convert.ToString(message));
        public void DebugFormat(string format, object arg0) => Write(LogLevel.Debug, null, () => string.Format(format, arg0));
        public void DebugFormat(string format, params object[] args) => Write(LogLevel.Debug, null, () => string.Format(format, args));
        public void Info(object message) => Write(LogLevel.Info, null, () => Convert.ToString(message));
        public void Info(object message, Exception exception) => Write(LogLevel.Info, exception, () => Convert.ToString(message));
        public void InfoFormat(string format, object arg0) => Write(LogLevel.Info, null, () => string.Format(format, arg0));
        public void InfoFormat(string format, params object[] args) => Write(LogLevel.Info, null, () => string.Format(format, args));
        public void Warn(object message) => Write(LogLevel.Warn, null, () => Convert.ToString(message));
        public void Warn(object message, Exception exception) => Write(LogLevel.Warn, exception, () => Convert.ToString(message));
        public void WarnFormat(string format, object arg0) => Write(LogLevel.Warn, null, () => string.Format(format, arg0));
        public void WarnFormat(string format, params object[] args) => Write(LogLevel.Warn, null, () => string.Format(format, args));
        public void Error(object message) => Write(LogLevel.Error, null, () => Convert.ToString(message));
        public void Error(object message, Exception exception) => Write(LogLevel.Error, exception, () => Convert.ToString(message));
        public void ErrorFormat(string format, object arg0) => Write(LogLevel.Error, null, () => string.Format(format, arg0));
        public void ErrorFormat(string format, params object[] args) => Write(LogLevel.Error, null, () => string.Format(format, args));
        public void Fatal(object message) => Write(LogLevel.Fatal, null, () => Convert.ToString(message));
        public void Fatal(object message, Exception exception) => Write(LogLevel.Fatal, exception, () => Convert.ToString(message));
        public void FatalFormat(string format, object arg0) => Write(LogLevel.Fatal, null, () => string.Format(format, arg0));
        public void FatalFormat(string format, params object[] args) => Write(LogLevel.Fatal, null, () => string.Format(format, args));

        /// <summary>The message is built only for an entry the level keeps.</summary>
        private void Write(LogLevel level, Exception exception, Func<string> message)
        {
            if (level > Level)
                return;
            var entry = new LogWrittenEventArgs(Name, level, message(), exception);
            Trace.WriteLine($"{Name} [{level}] {entry.Message}" + (exception == null ? "" : ": " + exception));
            LogWritten?.Invoke(this, entry);
        }
    }
}
