/*
 * Event data for a processor leaving a hardware port; like the coil variant, it holds only the
 * port.
 */
using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    public class ProcessorDisconnectedOnPortEventArgs : EventArgs
    {
        public ProcessorDisconnectedOnPortEventArgs(IHardwarePort hardwarePort)
        {
            HardwarePort = hardwarePort;
        }

        public IHardwarePort HardwarePort { get; }
    }
}
