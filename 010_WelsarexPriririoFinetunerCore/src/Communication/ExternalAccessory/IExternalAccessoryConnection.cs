/*
 * Datagram connection to an external accessory, opened with its name, serial number, protocol
 * string and a timeout; data then flows through Send and DataReceived.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    public interface IExternalAccessoryConnection : IDatagramConnection, IService
    {
        Task OpenAsync(string name, string serialNumber, string protocol, int timeout, CancellationToken cancellationToken = default(CancellationToken));
    }
}
