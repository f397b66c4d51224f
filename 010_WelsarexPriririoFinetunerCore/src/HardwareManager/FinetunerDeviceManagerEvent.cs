using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager
{
	/// <summary>
	/// Class that holds information about an device manager event.
	/// </summary>
	public class FinetunerDeviceManagerEvent : EventArgs
	{
		/// <summary>
		/// Returns the device.
		/// </summary>
		public IMedicalDevice Device => _device;


		/// <summary>
		/// Returns the side.
		/// </summary>
		public Side Side => _side;


		/// <summary>
		/// Returns the new device state.
		/// </summary>
		public DeviceState DeviceState => _deviceState;

		private readonly IMedicalDevice _device;
		private readonly Side _side;
		private readonly DeviceState _deviceState;

		/// <summary>
		/// Values are captured once and exposed read-only, so a handler sees the device, side and
		/// state as they were when the event was raised.
		/// </summary>
		public FinetunerDeviceManagerEvent(IMedicalDevice device, Side side, DeviceState deviceState)
		{
			_device = device;
			_side = side;
			_deviceState = deviceState;
		}
	}
}
