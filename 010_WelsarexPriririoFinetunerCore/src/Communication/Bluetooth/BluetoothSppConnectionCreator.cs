/*
 * Specializes the generic connection creator for Bluetooth serial-port-profile connections by
 * defining how a created connection gets opened.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Welsarex.Core;
    using Welsarex.Priririo.Finetuner.Core.Communication.Common;

    public class BluetoothSppConnectionCreator
         : BaseConnectionCreator<IBluetoothDevice, IBluetoothSppConnection>
    {
        private readonly string bluetoothServiceUuid;

        public BluetoothSppConnectionCreator(IService serviceHost, string bluetoothServiceUuid)
            : base(serviceHost)
        {
            this.bluetoothServiceUuid = bluetoothServiceUuid;
        }
        protected override Func<CancellationToken, Task> GetOpenConnectionTask(IBluetoothSppConnection connection, IBluetoothDevice endpoint)
        {
            // Nothing opens here: the returned delegate opens the connection later, when the
            // holder runs it with its own token, using the device address and the service UUID
            // given at construction.
            return cancellationToken => connection.OpenAsync(endpoint.Address, this.bluetoothServiceUuid, cancellationToken);
        }
    }
}
