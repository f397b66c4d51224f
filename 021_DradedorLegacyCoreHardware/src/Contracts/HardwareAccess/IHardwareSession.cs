using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    /// <summary>
    /// A hardware session exposing the processor and coil.
    /// </summary>
    public interface IHardwareSession: IDisposable
    {
        /// <summary>
        /// Gets the processor.
        /// </summary>
        IProcessor GetProcessor();
        /// <summary>
        /// Gets the Coil.
        /// </summary>
        IProcessorCoil GetProcessorCoil();
    }
}
