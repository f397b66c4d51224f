/*
 * Event data that carries the adapter state reported with each Bluetooth adapter state change.
 */
using System;

namespace Finetuner.Services.Hardware.Bluetooth
{
	public class BluetoothAdapterStateEventArgs : EventArgs
	{
		public BluetoothAdapterState BluetoothAdapterState { get; }

		public BluetoothAdapterStateEventArgs(BluetoothAdapterState bluetoothAdapterState)
		{
			BluetoothAdapterState = bluetoothAdapterState;
		}
	}
}
