/*
 * Fills the base factory's container with two creators: one for outgoing SPP connections bound to
 * the given service host, and one for SPP listeners.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp;

using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Services
{
    internal class BluetoothConnectionFactory : BaseCreatorFactory, IConnectionFactory
    {
        public BluetoothConnectionFactory(IService serviceHost)
        {
            // The service host is passed only to the connection creator; the listener creator
            // takes no arguments.
            FactoryContainer.Add(new BluetoothSppConnectionCreator(serviceHost));
            FactoryContainer.Add(new BluetoothSppListenerCreator());
        }
    }
}
