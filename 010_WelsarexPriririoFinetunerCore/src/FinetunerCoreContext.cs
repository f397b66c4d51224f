using Welsarex.Core;
using Dradedor.Core.Utility.Logging;

namespace Welsarex.Priririo.Finetuner.Core
{
    public static class FinetunerCoreContext
    {
        public static void Initialize(ServiceContainer<IService> serviceContainer)
        {
            // The logger factory is set first so that the service's logger is created from it.
            LogManager.LoggerFactory = new Common.LoggerFactoryAdapter();

            // The service is added as optional, with the container itself passed as its IService.
            serviceContainer.Add(new ProcessorBatteryInformationService(serviceContainer), ServiceAccess.Optional);
            // The service's BLE port finds the I2C link to the processor through this factory.
            serviceContainer.Add(new HardwareBle.Processor.BleProcessorI2cSocketFactory(serviceContainer), ServiceAccess.Optional);
        }
    }
}
