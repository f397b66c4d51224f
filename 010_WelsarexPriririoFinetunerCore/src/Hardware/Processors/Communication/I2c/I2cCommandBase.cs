/*
 * Holds the target address and execution outcome common to the I2C command types, plus a text form
 * that each subclass appends to its own fields.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c
{
	public abstract class I2cCommandBase
	{
		private byte _address;
		private bool _successfullyExecuted;
		private Exception _innerException;

		public byte Address
		{
			get { return _address; }
			set { _address = value; }
		}

		public bool SuccessfullyExecuted
		{
			get { return _successfullyExecuted; }
			set { _successfullyExecuted = value; }
		}

		public Exception InnerException
		{
			get { return _innerException; }
			set
			{
				_innerException = value;
				// Assigning null marks success and any exception marks failure, so a later direct
				// write to SuccessfullyExecuted can override this.
				SuccessfullyExecuted = value == null;
			}
		}

		public override string ToString()
		{
			return
				"" +
				$"{nameof(Address)}: {Address}, " +
				$"{nameof(SuccessfullyExecuted)}: {SuccessfullyExecuted}, " +
				$"{nameof(InnerException)}: {InnerException}"
				;
		}
	}
}
