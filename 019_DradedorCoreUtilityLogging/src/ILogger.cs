using System;

namespace Dradedor.Core.Utility.Logging
{
	/// <summary>
	///     An abstraction over loggers.
	/// </summary>
	public interface ILogger
	{
		/// <summary>
		///     Writes a debug log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Debug(string message);

		/// <summary>
		///     Writes a debug log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Debug(string message, Exception exception);

		/// <summary>
		///     Writes a debug log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Debug(string message, params object[] arguments);

		/// <summary>
		///     Writes a debug log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Debug(ILogMessage message);

		/// <summary>
		///     Writes a debug log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Debug(ILogMessage message, Exception exception);

		/// <summary>
		///     Writes a debug log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Debug(ILogMessage message, params object[] arguments);

		/// <summary>
		///     Writes a debug log entry for an exception and all inner exceptions recursively, unless they are null.
		/// </summary>
		/// <param name="exception">The exception.</param>
		void Debug(Exception exception);

		/// <summary>
		///     Writes an informational log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Information(string message);

		/// <summary>
		///     Writes an informational log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Information(string message, Exception exception);

		/// <summary>
		///     Writes an informational log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Information(string message, params object[] arguments);

		/// <summary>
		///     Writes an informational log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Information(ILogMessage message);

		/// <summary>
		///     Writes an informational log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Information(ILogMessage message, Exception exception);

		/// <summary>
		///     Writes an informational log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Information(ILogMessage message, params object[] arguments);

		/// <summary>
		///     Writes an informational log entry for an exception and all inner exceptions recursively, unless they are null.
		/// </summary>
		/// <param name="exception">The exception.</param>
		void Information(Exception exception);

		/// <summary>
		///     Writes a warning log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Warning(string message);

		/// <summary>
		///     Writes a warning log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Warning(string message, Exception exception);

		/// <summary>
		///     Writes a warning log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Warning(string message, params object[] arguments);

		/// <summary>
		///     Writes a warning log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Warning(ILogMessage message);

		/// <summary>
		///     Writes a warning log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Warning(ILogMessage message, Exception exception);

		/// <summary>
		///     Writes a warning log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Warning(ILogMessage message, params object[] arguments);

		/// <summary>
		///     Writes a warning log entry for an exception and all inner exceptions recursively, unless they are null.
		/// </summary>
		/// <param name="exception">The exception.</param>
		void Warning(Exception exception);

		/// <summary>
		///     Writes an error log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Error(string message);

		/// <summary>
		///     Writes an error log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Error(string message, Exception exception);

		/// <summary>
		///     Writes an error log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Error(string message, params object[] arguments);

		/// <summary>
		///     Writes an error log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void Error(ILogMessage message);

		/// <summary>
		///     Writes an error log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="exception">The exception.</param>
		void Error(ILogMessage message, Exception exception);

		/// <summary>
		///     Writes an error log entry.
		/// </summary>
		/// <param name="message">The message to log.</param>
		/// <param name="arguments">The message arguments.</param>
		void Error(ILogMessage message, params object[] arguments);

		/// <summary>
		///     Writes an error log entry for an exception and all inner exceptions recursively, unless they are null.
		/// </summary>
		/// <param name="exception">The exception.</param>
		void Error(Exception exception);
	}
}
