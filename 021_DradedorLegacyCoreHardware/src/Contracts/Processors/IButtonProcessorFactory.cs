using System;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// The processor and its coil are made together, so the coil uses the socket passed in here.
    /// </summary>
    public interface IButtonProcessorFactory
    {
        /// <summary>
        ///     Creates a processor.
        /// </summary>
        /// <param name="processorType">The type of processor which is connected.</param>
        /// <param name="processorEepromSocket">
        ///     The socket which will be used to connect to the processor (for flashing it and
        ///     reading/writing EEPROM).
        /// </param>
        /// <param name="processorActivator">The activator instance required for processor power management.</param>
        /// <param name="coilType">Coil type that is connected.</param>
        /// <param name="coilSocket">Coil socket used to control/read from a processor coil.</param>
        /// <returns>A Tuple containing the Processor and Processor Coil instances.</returns>
        (IProcessor processor, IProcessorCoil processorCoil) Create(ProcessorType processorType, II2cSocket processorEepromSocket, IProcessorActivator processorActivator, CoilType coilType, ICoilSocket coilSocket);
    }
}
