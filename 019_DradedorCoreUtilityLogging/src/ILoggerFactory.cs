using System;

namespace Dradedor.Core.Utility.Logging
{
	/// <summary>
	///     An abstraction over logger factories.
	/// </summary>
	public interface ILoggerFactory
	{
		/// <summary>
		/// May return null; LogManager substitutes its silent logger then.
		/// </summary>
		ILogger CreateLogger(Type type);
	}
}
