/*
 * Registers two ways of opening a connection to the relay. One is a Bluetooth serial-port-profile
 * creator keyed by a service UUID. The other is an external accessory creator keyed by a protocol
 * name and given a connection timeout. Both are added to the FactoryContainer at Priority1 and
 * share the service host passed in.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public class WirelessRelayConnectionFactory : FactoryContainer
    {
        const string ExternalAccessoryProtocolName = "com.dradedor.audiolink";
        const string BluetoothSppUuid = "fa87c0d0-afac-11de-8a39-0800200c9a66";
        const int ExternalAccessoryConnectionTimeout = 10000;


        public WirelessRelayConnectionFactory(IService serviceHost) : base()
        {
            this.Add(new BluetoothSppConnectionCreator(serviceHost, BluetoothSppUuid), ServiceAccess.Priority1);
            // The external accessory creator also takes a connection timeout in milliseconds.
            this.Add(new ExternalAccessoryConnectionCreator(serviceHost, ExternalAccessoryProtocolName, ExternalAccessoryConnectionTimeout), ServiceAccess.Priority1);
        }
    }
}
