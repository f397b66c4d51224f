using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe
{
    /// <summary>
    /// The platform's BLE central and the settings that differ per platform.
    /// </summary>
    public interface IBluetoothLe : IService
    {
        RunningPlatform RunningPlatform { get; }

        ICentral Central { get; }

        /// <summary>
        /// Same request as UpdateConnectionPriority, but awaitable; both take the same timeout and
        /// token.
        /// </summary>
        Task UpdateConnectionPriorityAsync(IPeripheral peripheral, ConnectionPriority connectionPriority, int timeout = 2000, CancellationToken cancellationToken = default);

        void UpdateConnectionPriority(IPeripheral peripheral, ConnectionPriority connectionPriority, int timeout = 2000, CancellationToken cancellationToken = default);

        /// <summary>
        /// Identifiers of devices already connected under the given profile.
        /// </summary>
        Task<IEnumerable<Uuid>> GetConnectedDevicesAsync(BluetoothProfile bluetoothProfile);
    }

    public enum BluetoothProfile
    {
        /// <summary>
        /// The only profile defined.
        /// </summary>
        HearingAidProfile
    }
}
