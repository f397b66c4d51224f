using System;
using System.Globalization;
using System.Resources;

namespace Dradedor.Core.Utility.Logging
{
	/// <summary>
	/// Represents a log message loaded from a string table (resource).
	/// </summary>
	public class LogMessage : ILogMessage
	{
		/// <summary>
		/// The identifier is stored as given; nothing here checks that it is unique or nonzero.
		/// </summary>
		private readonly uint messageId;
		private readonly string messageName;
		private readonly ResourceManager resourceManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="LogMessage"/> class.
		/// </summary>
		/// <param name="resourceManager">The resource manager.</param>
		/// <param name="messageName">Name of the message.</param>
		/// <exception cref="System.ArgumentNullException">
		/// resourceManager
		/// or
		/// messageName
		/// </exception>
		public LogMessage(ResourceManager resourceManager, string messageName, uint messageId)
		{
			// Both checks run before any field is assigned, so a constructed message always has a
			// resource manager and a name to look up.
			if (resourceManager == null)
			{
				throw new ArgumentNullException(nameof(resourceManager));
			}
			if (messageName == null)
			{
				throw new ArgumentNullException(nameof(messageName));
			}
			
			this.resourceManager = resourceManager;
			this.messageName = messageName;
			this.messageId = messageId;
		}

		/// <summary>
		/// Converts the value of this instance to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			// The text is looked up on every call using the current UI culture; a name missing
			// from the table yields null rather than an exception.
			return this.resourceManager.GetString(this.messageName);
		}

		/// <summary>
		/// Converts the value of this instance to its equivalent string representation.
		/// </summary>
		/// <param name="culture">The culture.</param>
		public string ToString(CultureInfo culture)
		{
			// A null culture falls back to the current UI culture.
			return this.resourceManager.GetString(this.messageName, culture);
		}

		/// <summary>
		/// Gets the unique message identifier.
		/// </summary>
		public uint MessageId => messageId;
	}
}
