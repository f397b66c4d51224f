/*
 * Starts the processor from its working bank, or deactivates it.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors
{
    public interface IProcessorActivator
    {
        void ActivateFromWorkingBank();

        void Deactivate();
    }
}
