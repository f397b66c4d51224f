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
        }
    }
}
