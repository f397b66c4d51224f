using System.Threading;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Contracts
{
    /// <summary>
    /// Reads the battery state of a processor over its own connection.
    /// </summary>
    public interface IProcessorBatteryInformationService : IService
    {
        BatteryInformation Read(ProcessorInformation processorInformation, CancellationToken cancellationToken = default);
    }
}
