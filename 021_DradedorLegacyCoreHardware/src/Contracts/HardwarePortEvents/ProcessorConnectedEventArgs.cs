/*
 * Event data for a newly detected processor: its type, the I2C socket used for commands such as
 * those BatteryInformation and MicrophoneLevels send, and an activator passed along to the
 * handler.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents
{
    public class ProcessorConnectedEventArgs : EventArgs
    {
        public ProcessorConnectedEventArgs(ProcessorType type, II2cSocket communicationSocket, IProcessorActivator activator)
        {
            Type = type;
            CommunicationSocket = communicationSocket;
            Activator = activator;
        }

        public ProcessorType Type { get; }
        public II2cSocket CommunicationSocket { get; }
        public IProcessorActivator Activator { get; }
    }
}
