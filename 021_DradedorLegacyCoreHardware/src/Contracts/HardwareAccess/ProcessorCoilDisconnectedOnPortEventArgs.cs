/*
 * Event data for a coil leaving a hardware port; it carries only the port, with no coil
 * information.
 */
using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    public class ProcessorCoilDisconnectedOnPortEventArgs : EventArgs
    {
        public ProcessorCoilDisconnectedOnPortEventArgs(IHardwarePort hardwarePort)
        {
            HardwarePort = hardwarePort;
        }

        public IHardwarePort HardwarePort { get; }
    }
}
