/*
 * Stream connection for the Bluetooth hands-free profile, opened asynchronously by peer address,
 * HfpConnectionType role and timeout; data then moves through Stream.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    public interface IBluetoothHfpConnection : IStreamConnection, IService
    {
        Task OpenAsync(string bluetoothAddress, HfpConnectionType type, int timeout, CancellationToken cancellationToken = default(CancellationToken));
    }
}
