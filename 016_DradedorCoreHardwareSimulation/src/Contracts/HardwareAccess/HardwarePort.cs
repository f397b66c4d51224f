using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.HardwarePortEvents;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Simulation.Contracts.Processors;

namespace Dradedor.Core.Hardware.Simulation.Contracts.HardwareAccess
{
    /// <summary>
    /// Forwards processor and coil connection events to the observer that was set.
    /// </summary>
    public class HardwarePort : IHardwarePort
    {
        private IHardwareEventObserver observer;

        public void SetObserver(IHardwareEventObserver observer)
        {
            // Only one observer is kept; setting another replaces it.
            this.observer = observer;
        }

        public void UnsetObserver()
        {
            observer = null;
        }

        /// <summary>
        /// Call to indicate to power manager a processor was connected.
        /// </summary>
        public void ConnectProcessor(ProcessorType type, II2cSocket socket, IProcessorActivator processorActivator)
        {
            // Processors always report as connected in the standard application (012 has no bootloader application).
            observer.OnProcessorConnected(new ProcessorConnectedEventArgs(type, socket, processorActivator, ProcessorApplication.Standard));
        }

        /// <summary>
        /// Call to indicate to power manager a processor was connected.
        /// </summary>
        public void ConnectProcessor(ProcessorType type, II2cSocket socket)
        {
            // Uses an activator that does nothing, for callers that don't supply one.
            ConnectProcessor(type, socket, new ProcessorActivator());
        }

        /// <summary>
        /// Call to indicate to power manager a processor of a specific type has been disconnected.
        /// </summary>
        public void DisconnectProcessor(ProcessorType type, int serial)
        {
            observer.OnProcessorDisconnected(new ProcessorDisconnectedEventArgs(type, serial));
        }

        /// <summary>
        /// Call to indicate to power manager a coil was connected.
        /// </summary>
        public void ConnectProcessorCoil(ProcessorCoilType type, ICoilSocket socket)
        {
            observer.OnProcessorCoilConnected(new ProcessorCoilConnectedEventArgs(type, socket));
        }

        /// <summary>
        /// Call to indicate to power manager any/all coils have been disconnected.
        /// </summary>
        public void DisconnectProcessorCoil()
        {
            observer.OnProcessorCoilDisconnected(new ProcessorCoilDisconnectedEventArgs());
        }

        public void RebootOfProcessorInitiated(ProcessorApplication processorApplication)
        {
            throw new NotSupportedException();
        }
    }
}
