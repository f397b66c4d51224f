using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// The critical regions passed in mark the areas the EEPROM will not allow access to. The
    /// EEPROM kind comes either from the EEPROM type or from the processor type.
    /// </summary>
    public interface IEepromFactory
    {
        /// <summary>
        ///     Creates an instance of the Eeprom class.
        /// </summary>
        /// <param name="type">The type of eeprom.</param>
        /// <param name="socket">The socket for the connected processor.</param>
        /// <param name="criticalRegions">A collection of regions in the eeprom that cannot be accessed.</param>
        /// <returns>An eeprom.</returns>
        IEeprom Create(EepromType type, II2cSocket socket, SequenceCollection criticalRegions);

        /// <summary>
        ///     Creates an instance of the Eeprom class.
        /// </summary>
        /// <param name="processorType">The type of processor.</param>
        /// <param name="socket">The socket for the connected processor.</param>
        /// <param name="criticalRegions">A collection of regions in the eeprom that cannot be accessed.</param>
        /// <returns>An eeprom.</returns>
        IEeprom Create(ProcessorType processorType, II2cSocket socket, SequenceCollection criticalRegions);
    }
}
