using System.Globalization;

namespace Dradedor.Core.Utility.Logging
{
	/// <summary>
	/// Abstracts a log message that has been loaded from a string table (resource).
	/// </summary>
	public interface ILogMessage
	{
		/// <summary>
		/// Gets the unique message identifier.
		/// </summary>
		uint MessageId { get; }

		/// <summary>
		/// Converts the value of this instance to its equivalent string representation using the specified culture-specific format information.
		/// </summary>
		/// <param name="culture">The culture.</param>
		string ToString(CultureInfo culture);
	}
}
