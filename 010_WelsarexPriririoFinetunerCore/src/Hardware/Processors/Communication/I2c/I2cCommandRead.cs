/*
 * A read of Count bytes from Address whose returned bytes land in ReceivedData; ToString shows
 * them as hyphen-separated hex, or nothing while still null.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c
{
	public class I2cCommandRead : I2cCommandBase
	{
		private int _count;
		private byte[] _receivedData;

		public int Count
		{
			get { return _count; }
			set { _count = value; }
		}

		public byte[] ReceivedData
		{
			get { return _receivedData; }
			set { _receivedData = value; }
		}

		public override string ToString()
		{
			return
				"" +
				$"{nameof(Count)}: {Count}, " +
				$"{nameof(ReceivedData)}: {(ReceivedData == null ? "" : BitConverter.ToString(ReceivedData))}, " +
				$"{base.ToString()}"
				;
		}
	}
}
