/*
 * Server side of SPP: listening starts on a service UUID, incoming connections are accepted, and
 * StopListeningAsnyc ends listening.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    public interface IBluetoothSppListener : IListener, IService
    {
        Task StartListeningAsync(string serviceUuid);

        Task<IBluetoothSppConnection> AcceptAsync(int timeout = 0);
    }
}
