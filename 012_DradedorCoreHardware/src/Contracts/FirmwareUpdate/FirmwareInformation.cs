using System.Collections.Generic;

namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
	/// <summary>
	///		This class holds the version number and the description of a firmware.
	/// </summary>
	public class FirmwareInformation
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="FirmwareInformation"/> class.
		/// </summary>
		/// <param name="revision">The revision number.</param>
		/// <param name="descriptions">The description text.</param>
		public FirmwareInformation(int revision, List<string> descriptions)
		{
			// The descriptions list is stored by reference and may be null. Changes the caller
			// makes to it later are visible here.
			this.Revision = revision;
			this.Descriptions = descriptions;
		}

		/// <summary>
		///		Gets the revision number.
		/// </summary>
		/// <value>
		///		An integer value.
		/// </value>
		public int Revision { get; }

		/// <summary>
		///		Gets the description text.
		/// </summary>
		/// <value>
		///		An information text.
		/// </value>
		public List<string> Descriptions { get; }
	}
}
