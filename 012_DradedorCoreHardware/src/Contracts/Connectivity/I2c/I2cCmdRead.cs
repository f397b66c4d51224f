using System;

namespace Dradedor.Core.Hardware.Contracts.Connectivity.I2c
{
	public class I2cCmdRead : I2cCmdBase
	{
		/// <summary>
		/// Internal, so commands are built only inside this assembly. A byte count of zero is
		/// allowed, but a negative count throws.
		/// </summary>
		internal I2cCmdRead(int deviceAddress, int byteCount, bool stopCondition = true, TimeSpan sleepDuration = default(TimeSpan))
			: base(deviceAddress, stopCondition, sleepDuration)
		{
			if (byteCount < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(byteCount), "Number of bytes cannot be less than zero for the I2C read command.");
			}

			this.ByteCount = byteCount;
		}

		/// <summary>
		/// 	Gets the count of bytes which are expected as an answer.
		/// </summary>
		/// <value>
		/// 	The byte count.
		/// </value>
		public int ByteCount { get; }

		public override string ToString()
		{
			// Formats as "I2C Read: 4 byte(s), device address: ...".
			return $"I2C Read: {this.ByteCount} byte(s), {base.ToString()}";
		}
	}
}
