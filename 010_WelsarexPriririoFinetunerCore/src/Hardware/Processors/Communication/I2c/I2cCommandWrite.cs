/*
 * A write of Data bytes to Address. StopCondition starts true, and AddRead sets it to false when a
 * repeated-start read is appended straight after this write.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c
{
	public class I2cCommandWrite : I2cCommandBase
	{
		private byte[] _data;
		private bool _stopCondition;

		public I2cCommandWrite()
		{
			_stopCondition = true;
		}

		public byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public bool StopCondition
		{
			get { return _stopCondition; }
			set { _stopCondition = value; }
		}

		public override string ToString()
		{
			return
				"" +
				$"{nameof(Data)}: {BitConverter.ToString(Data)}, " +
				$"{nameof(StopCondition)}: {StopCondition}, " +
				$"{base.ToString()}"
				;
		}
	}
}
