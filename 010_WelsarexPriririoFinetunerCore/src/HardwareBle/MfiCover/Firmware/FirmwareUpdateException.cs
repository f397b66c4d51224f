/*
 * Exception carrying a FirmwareUpdateErrorReason next to the usual message and inner exception.
 * Every constructor requires a reason, which is stored in a read-only field and exposed through
 * Reason.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
	public class FirmwareUpdateException : Exception
	{
		private readonly FirmwareUpdateErrorReason reason;
		public FirmwareUpdateErrorReason Reason => reason;

		public FirmwareUpdateException(FirmwareUpdateErrorReason reason)
		{
			this.reason = reason;
		}

		public FirmwareUpdateException(FirmwareUpdateErrorReason reason, string message) : base(message)
		{
			this.reason = reason;
		}

		public FirmwareUpdateException(FirmwareUpdateErrorReason reason, string message, Exception innerException) : base(message, innerException)
		{
			this.reason = reason;
		}
	}
}
