/*
 * Bluetooth endpoint that adds a device name, an address and a pairing state to the generic
 * endpoint identity.
 */
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    public interface IBluetoothDevice : IEndpoint
    {
        string Name { get; }
        string Address { get; }
        BondState BondState { get; }
    }
}
