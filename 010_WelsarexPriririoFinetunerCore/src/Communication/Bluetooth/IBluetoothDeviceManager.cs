/*
 * Bluetooth device manager that lists bonded devices asynchronously and starts or stops discovery,
 * reporting success as a bool. DeviceEventOccured reports discovery, bonding and connection
 * changes.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    public interface IBluetoothDeviceManager : IEndpointsManager, IService
    {
        Task<IEnumerable<IBluetoothDevice>> GetBondedDevicesAsync(CancellationToken cancellationToken = default(CancellationToken));

        event EventHandler<BluetoothDeviceEventArgs> DeviceEventOccured;

        bool StartDiscovery();
        
        bool StopDiscovery();
    }
}
