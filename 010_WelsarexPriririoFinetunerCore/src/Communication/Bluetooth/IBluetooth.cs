using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    /// <summary>
    /// Classic Bluetooth (SPP) as a communication interface: it holds the adapter controller, the
    /// device manager, the SPP listener and a connection factory.
    /// </summary>
    public interface IBluetooth : ICommunicationInterface
    {
    }

    /// <summary>
    /// The phone's Bluetooth adapter.
    /// </summary>
    public interface IBluetoothAdapterController : IHardwareAdapterController
    {
    }
}
