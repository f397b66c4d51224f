/*
 * Event data for a processor appearing on a hardware port, carrying the processor information and
 * the port; it mirrors the coil variant, which carries ProcessorCoilInformation instead.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    public class ProcessorConnectedOnPortEventArgs : EventArgs
    {
        public ProcessorConnectedOnPortEventArgs(ProcessorInformation processorInformation, IHardwarePort hardwarePort)
        {
            ProcessorInformation = processorInformation;
            HardwarePort = hardwarePort;
        }

        public ProcessorInformation ProcessorInformation { get; }
        public IHardwarePort HardwarePort { get; }
    }
}
