using System;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents
{
    /// <summary>
    ///     Supplies information for the ProcessorDisconnected event.
    ///</summary>
    public class ProcessorDisconnectedEventArgs : EventArgs
    {
        /// <summary>
        ///     Processor type disconnected.
        /// </summary>
        public ProcessorType Type { get; }

        /// <summary>
        ///     Gets the serial number of the disconnected processor.
        /// </summary>
        public int SerialNumber { get; }

        /// <summary>
        ///     Initializes a new instance of the Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents.ProcessorDisconnectedEventArgs type.
        /// </summary>
        /// <param name="type"></param>
        public ProcessorDisconnectedEventArgs(ProcessorType type, int serialNumber)
        {
            // The serial number lets listeners tell which of several processors of the same type
            // was removed.
            Type = type;
            SerialNumber = serialNumber;
        }
    }
}
