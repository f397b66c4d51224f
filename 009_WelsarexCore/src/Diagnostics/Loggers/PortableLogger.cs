/*
 * Routes static logging calls through one shared, replaceable LoggerBlock, and creates a
 * SourceLoggerBlock on first read if none was assigned. Each static method forwards its arguments
 * unchanged to Instance.
 */
using System;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public static class PortableLogger
    {
        /// <summary>
        /// Null until the first read of Instance or until a caller assigns a logger.
        /// </summary>
        private static LoggerBlock instance;

        public static LoggerBlock Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SourceLoggerBlock();
                }

                return instance;
            }
            set
            {
                // Assigning null makes the next read create a new SourceLoggerBlock, so the getter
                // never returns null.
                instance = value;
            }
        }

        public static void Debug(string source, string message, params object[] args) =>
            Instance.Debug(source, message, args);

        public static void Info(string source, string message, params object[] args) =>
            Instance.Info(source, message, args);

        public static void Warning(string source, string message, params object[] args) =>
            Instance.Warning(source, message, args);

        public static void Error(string source, string message, params object[] args) =>
            Instance.Error(source, message, args);

        public static void Error(string source, Exception exception, bool isFatal) =>
            Instance.Error(source, exception, isFatal);

        public static void Critical(string source, string message, params object[] args) =>
            Instance.Critical(source, message, args);
    }
}
