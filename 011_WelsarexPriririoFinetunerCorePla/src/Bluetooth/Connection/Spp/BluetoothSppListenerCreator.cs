/*
 * Gives the creator base a factory that builds a new SPP listener each time it is invoked.
 */
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp
{
    public class BluetoothSppListenerCreator : BaseCreator<IBluetoothSppListener>
    {
        public BluetoothSppListenerCreator()
        {
            InstanceCreator = () => new BluetoothSppListener();
        }
    }
}
