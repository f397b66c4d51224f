using System;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Connectivity.I2c
{
	/// <summary>
	/// Write command. The payload is copied, so later changes to the caller's array have no effect.
	/// </summary>
	public class I2cCmdWrite : I2cCmdBase
	{
		internal I2cCmdWrite(int deviceAddress, byte[] data, bool stopCondition = true, TimeSpan sleepDuration = default(TimeSpan))
			: base(deviceAddress, stopCondition, sleepDuration)
		{
			// A null payload throws. An empty array is accepted and sent as a write with no data.
			this.Data = (byte[]) data?.Clone() ?? throw new ArgumentNullException(nameof(data), "Data is not specified for the I2C write command.");
		}

		/// <summary>
		/// 	Gets the data to be transferred in this command.
		/// </summary>
		/// <value>
		/// 	The data.
		/// </value>
		public byte[] Data { get; }

		public override string ToString()
		{
			// The payload is shown in hex in log output.
			return "I2C Write: " + base.ToString() + ", Data: " + ByteUtility.BytesToHexString(this.Data);
		}
	}
}
