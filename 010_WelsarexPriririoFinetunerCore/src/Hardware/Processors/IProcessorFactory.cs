/*
 * Service that creates a Processor from its type and numeric id.
 */
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public interface IProcessorFactory : IService
    {
        Processor Create(ProcessorType processorType, int processorId);
    }
}
