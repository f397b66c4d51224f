/*
 * Holds one remote control command together with the status reported after it runs: return code,
 * EEPROM write result, ASIC status bytes and further flags. Setting RemoteControlCommand
 * recomputes RequestForAsic, true only for the RequestForAsic command, so an explicit
 * RequestForAsic value must be assigned after the command or it is lost. InnerException drives
 * SuccessfullyExecuted, with null meaning success.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl
{
	public class RemoteControlCommandBase
	{
		private RemoteControlCommand _remoteControlCommand;
		private bool _requestForAsic;
		private RemoteControlCommandReturnCode _returnCode;
		private bool _eepromWriteOk;
		private bool _i2Creq;
		private int _audPri;
		private byte[] _asicStatus;
		private bool _successfullyExecuted;
		private Exception _innerException;
		
		public RemoteControlCommand RemoteControlCommand
		{
			get { return _remoteControlCommand; }
			set
			{
				_remoteControlCommand = value;
				// This overwrites any earlier RequestForAsic assignment, keeping the flag in step
				// with the chosen command.
				_requestForAsic = _remoteControlCommand == RemoteControlCommand.RequestForAsic;
			}
		}

		public bool RequestForAsic
		{
			get { return _requestForAsic; }
			set { _requestForAsic = value; }
		}

		public RemoteControlCommandReturnCode ReturnCode
		{
			get { return _returnCode; }
			set { _returnCode = value; }
		}

		public bool EepromWriteOk
		{
			get { return _eepromWriteOk; }
			set { _eepromWriteOk = value; }
		}

		public bool I2Creq
		{
			get { return _i2Creq; }
			set { _i2Creq = value; }
		}

		public int AudPri
		{
			get { return _audPri; }
			set { _audPri = value; }
		}

		public byte[] AsicStatus
		{
			get { return _asicStatus; }
			set { _asicStatus = value; }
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
				// A null exception marks success and any other value marks failure; a later direct
				// write to SuccessfullyExecuted can still change it.
				SuccessfullyExecuted = value == null;
			}
		}

		public override string ToString()
		{
			// Argument 0 is always the empty string, so the formatted text begins with a single
			// space before the first field name.
			return string.Format(
				"{0} " +
				nameof(RemoteControlCommand) + ": {1}, " +
				nameof(EepromWriteOk) + ": {2}, " +
				nameof(ReturnCode) + ": {3}, " +
				nameof(I2Creq) + ": {4}, " +
				nameof(AudPri) + ": {5}, " +
				nameof(RequestForAsic) + ": {6}, " +
				nameof(AsicStatus) + ": {7}, " +
				nameof(SuccessfullyExecuted) + ": {8}, " +
				nameof(InnerException) + ": {9}",
				"",
				RemoteControlCommand,
				EepromWriteOk,
				ReturnCode,
				I2Creq,
				AudPri,
				RequestForAsic,
				BitConverter.ToString(AsicStatus),
				SuccessfullyExecuted,
				InnerException)
				;
		}
	}
}
