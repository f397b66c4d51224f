/*
 * Demo variant that always reports Bluetooth as on, returns no relays and holds nothing to
 * dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Finetuner.Services.Hardware.Bluetooth
{
	public class DemoBluetoothAvailabilityService : Service, IBluetoothAvailabilityService, IDisposable
	{
		/// <inheritdoc/>
		public void Dispose()
		{
		}

		public Task<bool> IsBluetoothOn()
		{
			return Task.FromResult(true);
		}

		public event EventHandler<BluetoothAdapterStateEventArgs> AdapterStateChanged;

		public Task<IEnumerable<IEndpoint>> GetAvailableWirelessRelays()
		{
			// The cast makes Task.FromResult produce the interface-typed task that the signature
			// requires.
			return Task.FromResult(new List<IEndpoint>() as IEnumerable<IEndpoint>);
		}
	}
}
