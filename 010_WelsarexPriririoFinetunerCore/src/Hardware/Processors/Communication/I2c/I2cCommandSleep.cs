/*
 * A pause of MillisecondsTimeout within a command list; it carries an address like the other
 * commands, and its text form puts the timeout before the base fields.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c
{
	public class I2cCommandSleep : I2cCommandBase
	{
		private int _millisecondsTimeout;

		public int MillisecondsTimeout
		{
			get { return _millisecondsTimeout; }
			set { _millisecondsTimeout = value; }
		}

		public override string ToString()
		{
			return
				"" +
				$"{nameof(MillisecondsTimeout)}: {MillisecondsTimeout}, " +
				$"{base.ToString()}"
				;
		}
	}
}
