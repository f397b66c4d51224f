/*
 * Serial-port-profile stream connection opened by peer address and service UUID; reads and writes
 * go through the inherited Stream.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    public interface IBluetoothSppConnection : IStreamConnection, IService
    {
        Task OpenAsync(string bluetoothAddress, string serviceUuid, CancellationToken cancellationToken = default(CancellationToken));
    }
}
