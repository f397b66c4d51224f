/*
 * Processor activator for simulation, in which activating and deactivating do nothing.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;

namespace Dradedor.Legacy.Core.Hardware.Processors
{
    public class ProcessorActivatorSimulation : IProcessorActivator
    {
        public void ActivateFromWorkingBank() { }

        public void Deactivate() { }
    }
}
