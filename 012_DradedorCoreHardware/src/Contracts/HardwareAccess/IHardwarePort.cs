/*
 * A port takes an observer through SetObserver and drops it with UnsetObserver. It is also told
 * when a processor reboot into a given application starts.
 */
namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
    using Dradedor.Core.Hardware.Contracts.Processors;

    public interface IHardwarePort
    {
        void SetObserver(IHardwareEventObserver observer);

        void UnsetObserver();

        void RebootOfProcessorInitiated(ProcessorApplication processorApplication);
    }
}
