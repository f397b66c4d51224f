/*
 * Turns power changes from an optional IBluetoothLe central into AdapterStateChanged events
 * reduced to On or Off. The Bluetooth-on check and the relay lookup do not use that central. They
 * go to an ICommunicationInterface that is looked up in App.Services on every call. Dispose
 * unhooks the handler.
 */
using System;
using System.Threading.Tasks;
using Arendi.BleLibrary.Local;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Common;

namespace Finetuner.Services.Hardware.Bluetooth
{
	public class BluetoothAvailabilityService : Service, IBluetoothAvailabilityService, IDisposable
	{
		private readonly IBluetoothLe bluetoothLe;

		public BluetoothAvailabilityService(IBluetoothLe bluetoothLe = null)
		{
			this.bluetoothLe = bluetoothLe;
			// Without an IBluetoothLe no handler is attached, so AdapterStateChanged never fires,
			// but the two queries still work.
			if(bluetoothLe != null)
				bluetoothLe.Central.BluetoothStateChanged += BluetoothStateChanged;
		}

		public Task<bool> IsBluetoothOn()
		{
			// The lookup runs synchronously and its result is wrapped in an already completed
			// task.
			return Task.FromResult(App.Services.FindServices<ICommunicationInterface>().IsBluetoothOn());
		}

		public event EventHandler<BluetoothAdapterStateEventArgs> AdapterStateChanged;

		public Task<System.Collections.Generic.IEnumerable<IEndpoint>> GetAvailableWirelessRelays()
		{
			return App.Services.FindServices<ICommunicationInterface>().GetAvailableWirelessRelays();
		}

		private void BluetoothStateChanged(object sender, BluetoothStateChangedEventArgs e)
		{
			// Only PoweredOn maps to On; every other BluetoothState is reported as Off.
			AdapterStateChanged?.Invoke(this, new BluetoothAdapterStateEventArgs(e.NewStatus == BluetoothState.PoweredOn ? BluetoothAdapterState.On : BluetoothAdapterState.Off));
		}

		private bool disposed;

		protected virtual void Dispose(bool disposing)
		{
			// The flag is set before disposing is checked, so any later call returns here at once.
			if(disposed) return;

			disposed = true;

			if(!disposing) return;

			// Errors while unhooking are swallowed so that Dispose never throws from here.
			try
			{
				if(bluetoothLe != null)
					bluetoothLe.Central.BluetoothStateChanged -= BluetoothStateChanged;
			}
			catch(Exception)
			{
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
