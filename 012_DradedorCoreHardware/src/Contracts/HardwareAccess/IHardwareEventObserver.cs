/*
 * Callback target a hardware port reports to. It is told when a processor or a processor coil
 * connects or disconnects, and each call carries the matching event arguments.
 */
namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
    using Dradedor.Core.Hardware.Contracts.HardwarePortEvents;

    public interface IHardwareEventObserver
    {
        void OnProcessorConnected(ProcessorConnectedEventArgs processorConnectedEventArgs);

        void OnProcessorDisconnected(ProcessorDisconnectedEventArgs processorDisconnectedEventArgs);

        void OnProcessorCoilConnected(ProcessorCoilConnectedEventArgs processorCoilConnectedEventArgs);

        void OnProcessorCoilDisconnected(ProcessorCoilDisconnectedEventArgs processorCoilDisconnectedEventArgs);
    }
}
