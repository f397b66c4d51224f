using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    /// <summary>
    /// Identity of a processor: type, id, serial number and revision.
    /// </summary>
    public interface IProcessorDeviceInformation : IData, Welsarex.Core.ICloneable<IData>
    {        
        ProcessorType Type { get; set; }

        /// <summary>
        /// Gets or sets the device ID.
        /// </summary>
        int Id { get; set; }
        string SerialNumber { get; set; }
        int Revision { get; set; }
    }
}
