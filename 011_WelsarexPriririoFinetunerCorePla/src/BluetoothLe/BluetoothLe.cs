/*
 * Android implementation of the BLE entry point. The constructor unlocks the BLE library with a
 * key, selects the high-performance scan mode and obtains the central. Connection-priority calls
 * are forwarded to the library's Android peripheral. Connected-device queries are answered per
 * Bluetooth profile, with only the hearing aid profile handled, through the hearing aid manager.
 */
using Android.Bluetooth;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Android;
using Arendi.BleLibrary.Android.Remote;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.BluetoothLe.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BluetoothProfile = Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe.BluetoothProfile;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.BluetoothLe
{
    public class BluetoothLe : Service, IBluetoothLe
    {
        public RunningPlatform RunningPlatform { get; }
        public ICentral Central { get; }

        /// <summary>
        /// As a field initializer, this runs before the constructor body, so the profile proxy
        /// request starts as soon as the service is built.
        /// </summary>
        private readonly BluetoothHearingAidManager hearingAidManager = new BluetoothHearingAidManager(ApplicationContext.Context);

        public BluetoothLe()
        {
            // The key string is split on spaces and each token is parsed as a base-16 byte, so a
            // token such as "1F" gives 31. A token that is not valid hex throws here.
            KeyManager.Unlock(new KeyHolder().GetKey().Split(' ').Select(s => Convert.ToByte(s, 16)).ToArray());
            BleConfiguration.ScanMode = ScanMode.HighPerformance;
            Central = CentralFactory.GetCentral();
        }

        public Task UpdateConnectionPriorityAsync(IPeripheral peripheral, ConnectionPriority connectionPriority, int timeout = 2000, CancellationToken cancellationToken = default)
        {
            // The cast requires the library's Android Peripheral type; any other IPeripheral
            // throws InvalidCastException. The same holds for the synchronous overload.
            return ((Peripheral)peripheral).UpdateConnectionPriorityAsync(connectionPriority, timeout, cancellationToken);
        }

        public void UpdateConnectionPriority(IPeripheral peripheral, ConnectionPriority connectionPriority, int timeout = 2000, CancellationToken cancellationToken = default)
        {
            ((Peripheral)peripheral).UpdateConnectionPriority(connectionPriority, timeout, cancellationToken);
        }

        public async Task<IEnumerable<Uuid>> GetConnectedDevicesAsync(BluetoothProfile bluetoothProfile)
        {
            // A disabled central fails with BluetoothLeAdapterException before the profile is even
            // checked.
            if (!Central.IsEnabled())
                throw new BluetoothLeAdapterException();

            switch (bluetoothProfile)
            {
                case BluetoothProfile.HearingAidProfile:
                    // Each device's MAC address string is wrapped in a Uuid. Any other profile
                    // falls through to the exception below.
                    return (await hearingAidManager.GetConnectedDevices()).Select((BluetoothDevice d) => new Uuid(d.Address));
            }

            throw new ArgumentOutOfRangeException(nameof(bluetoothProfile), $"Getting connected devices on Bluetooth profile: " +
                $"{bluetoothProfile} is not supported.");
        }
    }
}
