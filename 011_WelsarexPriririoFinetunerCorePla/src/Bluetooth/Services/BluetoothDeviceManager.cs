/*
 * Lists bonded devices, starts or stops discovery on the default Bluetooth adapter, and relays
 * device broadcasts. A nested receiver turns device-found, ACL connect, ACL disconnect and
 * bond-change intents into event args that wrap a BluetoothDeviceEndpoint, and raises them on a
 * static event. Each manager subscribes to that event in its constructor and re-raises it on its
 * own instance event. The available endpoints are just the bonded devices, which is an empty list
 * when the adapter is absent or off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using AndroidX.Core.Content;
using AndroidX.Core.Content.PM;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Util;

using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Services
{
    /// <summary>
    /// Service used for Bluetooth devices discovery.
    /// </summary>
    public class BluetoothDeviceManager : Welsarex.Core.Service, IBluetoothDeviceManager
    {
        /// <summary>
        /// Broadcast receiver of discovery events.
        /// </summary>
        [BroadcastReceiver(Enabled = true)]
        [IntentFilter(new[] { BluetoothDevice.ActionFound })]
        [IntentFilter(new[] { BluetoothDevice.ActionAclConnected })]
        [IntentFilter(new[] { BluetoothDevice.ActionAclDisconnected })]
        [IntentFilter(new[] { BluetoothDevice.ActionAclDisconnectRequested })]
        [IntentFilter(new[] { BluetoothDevice.ActionBondStateChanged })]
        [IntentFilter(new[] { BluetoothAdapter.ActionDiscoveryStarted })]
        [IntentFilter(new[] { BluetoothAdapter.ActionDiscoveryFinished })]
        private class BluetoothReceiver : BroadcastReceiver
        {
            // Static, so every manager instance receives the events of every receiver instance.
            public static event EventHandler<BluetoothDeviceEventArgs> DeviceEventOccured;

            /// <inheritdoc />
            public override void OnReceive(Context context, Intent intent)
            {
                // The filter also lists disconnect-requested and discovery started/finished
                // actions, but none of them has a branch here, so they raise nothing.
                string action = intent.Action;

                if (BluetoothDevice.ActionFound.Equals(action))
                {
                    // An intent without a device extra is dropped with no event.
                    var parcel = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    var foundDevice = (BluetoothDevice)parcel;
                    if (foundDevice == null)
                    {
                        return;
                    }

                    // RSSI falls back to short.MinValue when absent and is only logged, not passed
                    // on in the event.
                    int rssi = intent.GetShortExtra(BluetoothDevice.ExtraRssi, short.MinValue);
                    PortableLogger.Instance.Debug(GetType().Name, $"Device:{foundDevice.Name} RSSI:{rssi}");
                    DeviceEventOccured?.Invoke(
                        this, new BluetoothDeviceEventArgs(new BluetoothDeviceEndpoint(foundDevice), BluetoothDeviceEventType.Found));
                }

                // These are separate ifs, but an intent has one action, so at most one event is
                // raised per intent.
                if (BluetoothDevice.ActionAclConnected.Equals(action))
                {
                    var parcel = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    var connectedDevice = (BluetoothDevice)parcel;
                    if (connectedDevice == null)
                    {
                        return;
                    }

                    PortableLogger.Instance.Debug(GetType().Name, $"Device:{connectedDevice.Name} ACL connected.");
                    DeviceEventOccured?.Invoke(
                        this,
                        new BluetoothDeviceEventArgs(new BluetoothDeviceEndpoint(connectedDevice), BluetoothDeviceEventType.ConnectionEstablished));
                }

                if (BluetoothDevice.ActionAclDisconnected.Equals(action))
                {
                    var parcel = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    var disconnectedDevice = (BluetoothDevice)parcel;
                    if (disconnectedDevice == null)
                    {
                        return;
                    }

                    PortableLogger.Instance.Debug(GetType().Name, $"Device:{disconnectedDevice.Name} ACL disconnected.");
                    DeviceEventOccured?.Invoke(
                        this, new BluetoothDeviceEventArgs(
                            new BluetoothDeviceEndpoint(disconnectedDevice), BluetoothDeviceEventType.ConnectionLost));
                }

                // The event carries no new state; listeners read it from the endpoint's BondState,
                // which queries the native device live.
                if (BluetoothDevice.ActionBondStateChanged.Equals(action))
                {
                    var parcel = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    var device = (BluetoothDevice)parcel;
                    if (device == null)
                    {
                        return;
                    }

                    PortableLogger.Instance.Debug(GetType().Name, $"Device:{device.Name} bond state changed.");
                    DeviceEventOccured?.Invoke(
                        this,
                        new BluetoothDeviceEventArgs(new BluetoothDeviceEndpoint(device), BluetoothDeviceEventType.BondStateChanged));
                }
            }
        }

        public event EventHandler<BluetoothDeviceEventArgs> DeviceEventOccured;
        /// <summary>
        /// Captured once at construction; it is null on a device without Bluetooth.
        /// </summary>
        private readonly BluetoothAdapter bluetoothAdapter;

        public BluetoothDeviceManager()
        {
            bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            // Subscribing to the static event links this instance to broadcasts from every
            // receiver instance.
            BluetoothReceiver.DeviceEventOccured += OnDeviceEventOccured;
        }

        private void OnDeviceEventOccured(object sender, BluetoothDeviceEventArgs e)
        {
            DeviceEventOccured?.Invoke(this, e);
        }

        /// <summary>
        /// Discovery results are not included; only bonded devices are returned, typed as
        /// endpoints.
        /// </summary>
        public async Task<IEnumerable<IEndpoint>> GetAvailableEndpointsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var bondedDevices = await GetBondedDevicesAsync(cancellationToken);
            return bondedDevices;
        }

        /// <inheritdoc />
        public Task<IEnumerable<IBluetoothDevice>> GetBondedDevicesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // A missing or disabled adapter gives an empty result instead of an error.
            if (!IsBluetoothAdapterEnabled())
            {
                return Task.FromResult(Enumerable.Empty<IBluetoothDevice>());
            }

            // ToArray snapshots the bonded set at call time. The Select is lazy, so each
            // enumeration builds new endpoint objects.
            var bondedDevices = bluetoothAdapter.BondedDevices.ToArray();
            return Task.FromResult(bondedDevices.Select<BluetoothDevice, IBluetoothDevice>(bondedDevice => new BluetoothDeviceEndpoint(bondedDevice)));
        }

        /// <inheritdoc />
        public bool StartDiscovery()
        {
            // We have to check if the permission was granted because "When android Build.VERSION.SDK_INT >= 23,
            //  you need to acquire dangerous permissions in your Android Manifest file, location services for instance:
            //  ACCESS_COARSE_LOCATION or ACCESS_FINE_LOCATION. If you don't ask for the permission, bluetooth will not find any device."
            if (ContextCompat.CheckSelfPermission(Application.Context, global::Android.Manifest.Permission.AccessCoarseLocation) != Permission.Granted)
            {
                // A missing location permission is reported by throwing, not by returning false.
                throw new InvalidOperationException("Unable to start discovery because permission for accessing location was not granted.");
            }

            // We have to cancel the discovery first if it's already running,  according to the documentation.
            if (bluetoothAdapter.IsDiscovering)
            {
                // A discovery that is already running is cancelled before a new one starts.
                bluetoothAdapter.CancelDiscovery();
            }

            // Returns the native result: true only if Android accepted the discovery request.
            var discoveryStarted = bluetoothAdapter.StartDiscovery();
            return discoveryStarted;
        }

        /// <inheritdoc />
        public bool StopDiscovery()
        {
            // Returns the native result of the cancellation request.
            var discoveryCancelled = bluetoothAdapter.CancelDiscovery();
            return discoveryCancelled;
        }

        private bool IsBluetoothAdapterEnabled()
        {
            // Checking for null first means a device without Bluetooth reports the adapter as
            // disabled instead of throwing.
            return bluetoothAdapter != null && bluetoothAdapter.IsEnabled;
        }
    }
}
