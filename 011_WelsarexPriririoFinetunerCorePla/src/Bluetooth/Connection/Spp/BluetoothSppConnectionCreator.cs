/*
 * Gives the base creator a delegate that builds a new outgoing SPP connection bound to the given
 * service host on each call.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp
{
    internal class BluetoothSppConnectionCreator : BaseCreator<IBluetoothSppConnection>
    {
        public BluetoothSppConnectionCreator(IService serviceHost)
        {
            InstanceCreator = () => new BluetoothSppConnectionOutgoing(serviceHost);
        }
    }
}
