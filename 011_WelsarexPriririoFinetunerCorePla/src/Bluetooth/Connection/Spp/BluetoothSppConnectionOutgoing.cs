/*
 * Opens an outbound RFCOMM (SPP) connection to a Bluetooth address and service UUID, then tracks
 * whether it stays up. OpenAsync closes any earlier connection, subscribes to adapter-state and
 * device events, creates the socket and stream wrapper, then awaits the connect and moves State
 * from Connecting to Connected. The two event handlers and Close all go through SetToDisconnected,
 * so an adapter switched off or a disconnect reported for the stored address drops State to
 * Disconnected. Close undoes everything OpenAsync set up.
 */
using Android.Bluetooth;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Java.Util;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp
{
    public class BluetoothSppConnectionOutgoing : BaseConnection, IBluetoothSppConnection
    {
        public Stream Stream => stream;

        private BluetoothSocketStreamWrapper stream;
        private BluetoothDevice clientDevice;
        private BluetoothSocket clientSocket;
        private string clientAddress;
        /// <summary>
        /// Either service may be absent from the host. Every use checks for null, so the connection
        /// then gets no disconnect notice from that source.
        /// </summary>
        private readonly IBluetoothDeviceManager bluetoothDeviceManager;
        private readonly IBluetoothAdapterController bluetoothAdapterController;

        public BluetoothSppConnectionOutgoing(IService serviceHost)
        {
            // Find device manager service.
            bluetoothDeviceManager = serviceHost.FindService<IBluetoothDeviceManager>();
            bluetoothAdapterController = serviceHost.FindService<IBluetoothAdapterController>();
        }

        /// <summary>
        /// Only a Disconnected event whose device address equals clientAddress counts.
        /// clientAddress is null between connections, so events for other devices are ignored.
        /// </summary>
        private void HandleDeviceEventOccured(object sender, BluetoothDeviceEventArgs e)
        {
            try
            {
                // Device got disconnected.
                if (e.Device.Address == clientAddress && e.EventType == BluetoothDeviceEventType.Disconnected)
                    SetToDisconnected("Disconnection detected by Bluetooth stack.");
            }
            catch (Exception)
            { }
        }

        private void HandleAdapterStateChanged(object sender, AdapterStateEventArgs e)
        {
            try
            {
                if (e.AdapterState == AdapterState.Off)
                    SetToDisconnected("Bluetooth adapter disabled.");
            }
            catch (Exception)
            { }
        }

        public async Task OpenAsync(string bluetoothAddress, string serviceUuid, CancellationToken cancellationToken = default)
        {
            CheckDisposed();

            // Validate.
            if (bluetoothAddress == null)
                throw new ArgumentNullException(nameof(bluetoothAddress));
            if (serviceUuid == null)
                throw new ArgumentNullException(nameof(serviceUuid));

            try
            {
                // Close any existing.
                Close();
                // Close has just unsubscribed both handlers, so the subscriptions below are not
                // doubled when OpenAsync runs again on the same object.
                clientAddress = bluetoothAddress;
                if (bluetoothAdapterController != null)
                    bluetoothAdapterController.AdapterStateChanged += HandleAdapterStateChanged;               
                if (bluetoothDeviceManager != null)
                    bluetoothDeviceManager.DeviceEventOccured += HandleDeviceEventOccured;

                // Fetch device.
                clientDevice = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(bluetoothAddress);

                // Create client socket.
                clientSocket = clientDevice.CreateRfcommSocketToServiceRecord(UUID.FromString(serviceUuid));

                // Connect.
                State = ConnectionState.Connecting;

                // Fetch stream.
                stream = new BluetoothSocketStreamWrapper(clientSocket);

                // Connect.
                PortableLogger.Instance.Debug(GetType().Name, "Connecting to: " + clientDevice.Name + " over SPP.");
                // The stream wrapper exists before the connect completes, so Stream is non-null
                // while State is Connecting. Whatever this await throws goes to the catch blocks
                // below.
                await clientSocket.ConnectAsync().WithCancellation(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                // Connected.
                State = ConnectionState.Connected;
                PortableLogger.Instance.Debug(GetType().Name, "Connected to: " + clientDevice.Name + " over SPP.");
            }
            catch (AggregateException e)
            {
                // An AggregateException is flattened so that each nested error is logged on its
                // own. Both catch paths then Close, which releases the socket, unsubscribes the
                // handlers and leaves State Disconnected, and then rethrow to the caller.
                foreach (Exception error in e.Flatten().InnerExceptions)
                {
                    PortableLogger.Instance.Error(GetType().Name, error.Message);
                }
                Close();
                throw;
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, e.Message);
                Close();
                throw;
            }
        }

        public override void Close()
        {
            // State becomes Disconnected before anything is released. Each later step has its own
            // try, so one failing release does not skip the rest.
            SetToDisconnected("Closing connection.");
            try
            {
                stream?.Dispose();
                stream = null;
            }
            catch (Exception)
            { }
            try
            {
                clientSocket?.Close();
            }
            catch (Exception)
            { }
            try
            {
                clientSocket?.Dispose();
                clientSocket = null;
            }
            catch (Exception)
            { }
            try
            {
                if (bluetoothAdapterController != null)
                    bluetoothAdapterController.AdapterStateChanged -= HandleAdapterStateChanged;                
                if (bluetoothDeviceManager != null)
                    bluetoothDeviceManager.DeviceEventOccured -= HandleDeviceEventOccured;
            }
            catch (Exception)
            { }

            // Cleared last, so the device handler no longer matches the old address.
            clientAddress = null;
        }

        /// <summary>
        /// Swallows exceptions so that it can be called from event handlers and from Close without
        /// throwing.
        /// </summary>
        private void SetToDisconnected(string reason)
        {
            try
            {
                State = ConnectionState.Disconnected;
                PortableLogger.Instance.Debug(GetType().Name, "Disconnected: " + reason);
            }
            catch (Exception)
            { }
        }
    }
}
