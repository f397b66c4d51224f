/*
 * Stores and retrieves the Bluetooth LE device UUID associated with a processor id.
 */
using Arendi.BleLibrary;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe
{
    public interface IProcessorBleHandleStorage : IService
    {
        void Save(int processorId, Uuid deviceUuid);

        Uuid Get(int processorId);
    }
}
