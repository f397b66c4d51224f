/*
 * Event data for a coil appearing on a hardware port, carrying the coil's identifying information
 * and the port it was found on, both set once at construction.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    public class ProcessorCoilConnectedOnPortEventArgs : EventArgs
    {
        public ProcessorCoilConnectedOnPortEventArgs(ProcessorCoilInformation coilInformation, IHardwarePort hardwarePort)
        {
            CoilInformation = coilInformation;
            HardwarePort = hardwarePort;
        }

        public ProcessorCoilInformation CoilInformation { get; }
        public IHardwarePort HardwarePort { get; }
    }
}
