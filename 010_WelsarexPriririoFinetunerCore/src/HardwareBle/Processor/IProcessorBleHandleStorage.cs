/*
 * Keeps a BLE device Uuid for each processor id, so Get can return what Save stored.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
	using Arendi.BleLibrary;
    using Welsarex.Core;

    public interface IProcessorBleHandleStorage : IService
    {
        void Save(int processorId, Uuid deviceUuid);

        Uuid Get(int processorId);
    }
}
