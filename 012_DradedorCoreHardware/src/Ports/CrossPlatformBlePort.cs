using System;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.HardwarePortEvents;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Ports
{
    /// <summary>
    /// A hardware port with one processor reached over Bluetooth LE through its protocol: Open
    /// reports the processor connected, Dispose reports it disconnected.
    /// </summary>
    public class CrossPlatformBlePort : IHardwarePort, IDisposable
    {
        private readonly AgcsProtocolWithEntryLog protocol;
        private IHardwareEventObserver observer;
        private bool connected;

        public CrossPlatformBlePort(AgcsProtocolWithEntryLog protocol)
        {
            this.protocol = protocol ?? throw new ArgumentNullException(nameof(protocol));
        }

        public void SetObserver(IHardwareEventObserver observer) => this.observer = observer;

        public void UnsetObserver() => observer = null;

        public void Open() => Connect(default(ProcessorApplication));

        /// <summary>
        /// The processor restarts into another application: the link is opened again and the
        /// processor reported connected in that application.
        /// </summary>
        public void RebootOfProcessorInitiated(ProcessorApplication processorApplication) => Connect(processorApplication);

        private void Connect(ProcessorApplication processorApplication)
        {
            protocol.Open();
            connected = true;
            observer?.OnProcessorConnected(new ProcessorConnectedEventArgs(protocol.TechnologyId.ProcessorType, protocol, new ProcessorActivator(), processorApplication));
        }

        public void Dispose()
        {
            try
            {
                if (connected && int.TryParse(protocol.SerialNumber, out var serialNumber))
                {
                    observer?.OnProcessorDisconnected(new ProcessorDisconnectedEventArgs(protocol.TechnologyId.ProcessorType, serialNumber));
                }
            }
            finally
            {
                connected = false;
                UnsetObserver();
                protocol.Close();
            }
        }

        /// <summary>A processor on a wireless link switches itself on and off.</summary>
        private class ProcessorActivator : IProcessorActivator
        {
            public void ActivateFromWorkingBank()
            {
            }

            public void Deactivate()
            {
            }
        }
    }
}
