/*
 * Treats activation and deactivation as no-ops, so simulated processors need no activation step.
 */
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Simulation.Contracts.Processors
{
    public class ProcessorActivator : IProcessorActivator
    {
        public void ActivateFromWorkingBank()
        {
        }

        public void Deactivate()
        {
        }
    }
}
