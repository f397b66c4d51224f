using System;

namespace Dradedor.Core.Utility.Logging
{
	/// <summary>
	/// GetLogger never returns null: with no factory set, or when the factory returns null, callers
	/// get a logger that silently discards every entry. The factory is read at call time, so
	/// loggers obtained before it is set stay silent.
	/// </summary>
	public static class LogManager
	{
		/// <summary>
		///     Gets a logger for the specified type.
		/// </summary>
		/// <param name="type">The type to create a logger for.</param>
		public static ILogger GetLogger(Type type)
			=> LoggerFactory == null ?
				new DummyLogger() : // LoggerFactory==null - LoggingONotSetUp - Dummy logger will be created
				LoggerFactory.CreateLogger(type) ?? new DummyLogger(); // else - null check

		/// <summary>
		///     Gets or sets the logger factory to use for creating loggers.
		/// </summary>
		public static ILoggerFactory LoggerFactory { get; set; }

		/// <summary>
		///     A dummy logger to use if no other logger has been set up.
		/// </summary>
		private class DummyLogger : ILogger
		{
			#region Implementation of ILogger

			/// <summary>
			/// Every member is implemented explicitly and left empty, so entries at all levels,
			/// with or without exceptions or arguments, are dropped without formatting or throwing,
			/// even for null input.
			/// </summary>
			void ILogger.Debug(string message)
			{
			}

			void ILogger.Debug(string message, Exception exception)
			{
			}

			void ILogger.Debug(string message, params object[] arguments)
			{
			}

			void ILogger.Debug(ILogMessage message)
			{
			}

			void ILogger.Debug(ILogMessage message, Exception exception)
			{
			}

			void ILogger.Debug(ILogMessage message, params object[] arguments)
			{
			}

			void ILogger.Debug(Exception exception)
			{
			}

			void ILogger.Information(string message)
			{
			}

			void ILogger.Information(string message, Exception exception)
			{
			}

			void ILogger.Information(string message, params object[] arguments)
			{
			}

			void ILogger.Information(ILogMessage message)
			{
			}

			void ILogger.Information(ILogMessage message, Exception exception)
			{
			}

			void ILogger.Information(ILogMessage message, params object[] arguments)
			{
			}

			void ILogger.Information(Exception exception)
			{
			}

			void ILogger.Warning(string message)
			{
			}

			void ILogger.Warning(string message, Exception exception)
			{
			}

			void ILogger.Warning(string message, params object[] arguments)
			{
			}

			void ILogger.Warning(ILogMessage message)
			{
			}

			void ILogger.Warning(ILogMessage message, Exception exception)
			{
			}

			void ILogger.Warning(ILogMessage message, params object[] arguments)
			{
			}

			void ILogger.Warning(Exception exception)
			{
			}

			void ILogger.Error(string message)
			{
			}

			void ILogger.Error(string message, Exception exception)
			{
			}

			void ILogger.Error(string message, params object[] arguments)
			{
			}

			void ILogger.Error(ILogMessage message)
			{
			}

			void ILogger.Error(ILogMessage message, Exception exception)
			{
			}

			void ILogger.Error(ILogMessage message, params object[] arguments)
			{
			}

			void ILogger.Error(Exception exception)
			{
			}

			#endregion
		}
	}
}
