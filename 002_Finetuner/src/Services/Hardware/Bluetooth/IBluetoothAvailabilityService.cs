using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Finetuner.Services.Hardware.Bluetooth
{
	/// <summary>
	/// Explicit values 0 and 1 keep the numeric mapping stable if members are reordered.
	/// </summary>
	public enum BluetoothAdapterState
	{
		Off = 0,
		On = 1
	}

	/// <summary>
	/// Implementations are disposable, so the owner must dispose the service when it is no longer
	/// needed.
	/// </summary>
	public interface IBluetoothAvailabilityService : IService, IDisposable
	{
		/// <exception cref="InvalidOperationException">Thrown if bluetooth is not supported.</exception>
		Task<bool> IsBluetoothOn();

		/// <exception cref="InvalidOperationException">Thrown if bluetooth is not supported.</exception>
		event EventHandler<BluetoothAdapterStateEventArgs> AdapterStateChanged;

		/// <summary>
		/// Relays are returned as generic endpoints, not as a relay-specific type.
		/// </summary>
		Task<IEnumerable<IEndpoint>> GetAvailableWirelessRelays(); 
	}
}
