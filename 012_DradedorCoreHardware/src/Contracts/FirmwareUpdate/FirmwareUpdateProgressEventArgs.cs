using System;

namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
	/// <summary>
	///		Contains information about the progress of the firmware update at the time the event is raised.
	/// </summary>
	public class FirmwareUpdateProgressEventArgs: EventArgs
    {
		/// <summary>
		///		Initializes a new instance of the <see cref="FirmwareUpdateProgressEventArgs"/> class.
		/// </summary>
		/// <param name="status">The <see cref="FirmwareUpdateProgress"/> instance.</param>
		public FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress status)
		{
			// Holds the progress object as it was when the event was raised, stored by reference.
			this.Status = status;
		}

		/// <summary>
		///		Gets the <see cref="FirmwareUpdateProgress"/> instance.
		/// </summary>
		public FirmwareUpdateProgress Status { get; }
	}
}
