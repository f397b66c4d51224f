using System;

namespace Dradedor.Core.Hardware.Contracts.Connectivity.I2c
{
	/// <summary>
	/// Common fields for I2C bus commands. The constructor is protected, so only the read and write
	/// subclasses create instances.
	/// </summary>
	public abstract class I2cCmdBase
	{
		/// <summary>
		/// The address is an int and is not limited to a 7-bit or 10-bit range here.
		/// </summary>
		protected I2cCmdBase(int deviceAddress, bool stopCondition, TimeSpan sleepDuration)
		{
			this.DeviceAddress = deviceAddress;
			this.StopCondition = stopCondition;
			this.SleepDuration = sleepDuration;
		}

		/// <summary>
		/// 	Gets the device unique address.
		/// </summary>
		/// <value>
		/// 	The device address.
		/// </value>
		public int DeviceAddress { get; }

		/// <summary>
		/// 	Gets the restart condition.
		/// </summary>
		/// <value>
		/// 	The restart condition.
		/// </value>
		public bool StopCondition { get; }

		/// <summary>
		/// The default TimeSpan of zero means no sleep.
		/// </summary>
		public TimeSpan SleepDuration { get; }

		public override string ToString()
		{
			// The address is printed in lowercase hex. For example, 0x50 prints as "0x50", and a 2
			// ms sleep prints as "2 msec".
			return String.Format("device address: 0x{0:x}, stop condition: {1}, sleep duration: {2} msec", this.DeviceAddress, this.StopCondition, this.SleepDuration.TotalMilliseconds);
		}
	}
}
