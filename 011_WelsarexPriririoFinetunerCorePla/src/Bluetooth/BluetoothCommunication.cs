/*
 * Builds the Android Bluetooth communication stack as a service container. It creates one adapter
 * controller, one device manager and one SPP listener, registers them with a connection factory
 * built around this container, and reports Bluetooth devices as its only endpoint type. Disposal
 * goes through Dispose(bool) and only runs once.
 */
using System;
using System.Collections.Generic;

using Welsarex.Core;

using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp;
using Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Services;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth
{
    /// <summary>
    /// Communication class for BT interface.
    /// </summary>
    public class BluetoothCommunication : ServiceContainer<IService>, IBluetooth
    {
        private bool disposed;

        public IEnumerable<Type> SupportedEndpointTypes
        {
            get
            {
                yield return typeof(IBluetoothDevice);
            }
        }

        private readonly IBluetoothDeviceManager deviceManager = new BluetoothDeviceManager();
        private readonly IBluetoothAdapterController adapterController = new BluetoothAdapterController();
        private readonly IBluetoothSppListener listener = new BluetoothSppListener();

        public BluetoothCommunication()
        {
            Add((IService)adapterController);
            Add((IService)deviceManager);
            Add((IService)listener);
            // The factory gets this container as its service host and passes it to the outgoing
            // SPP connection creator, so each created connection is bound to this container.
            Add(new BluetoothConnectionFactory(this));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // The flag is set before the disposing check, so a call with disposing false marks the
            // object disposed but releases nothing.
            disposed = true;

            if (!disposing)
            {
                return;
            }

            ((BluetoothAdapterController)adapterController).Dispose();
            // The adapter controller is disposed explicitly before the container's own disposal
            // runs.
            base.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
