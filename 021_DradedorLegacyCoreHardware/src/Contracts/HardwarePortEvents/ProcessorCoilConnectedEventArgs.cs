/*
 * Event data for a newly detected coil: its type and the coil socket for talking to it, the two
 * inputs ProcessorCoilFactory.Create takes to build a coil device.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents
{
    public class ProcessorCoilConnectedEventArgs : EventArgs
    {
        public ProcessorCoilConnectedEventArgs(CoilType coilType, ICoilSocket communicationSocket)
        {
            CoilType = coilType;
            CommunicationSocket = communicationSocket;

        }

        public CoilType CoilType { get; }
        public ICoilSocket CommunicationSocket { get; }
    }
}
