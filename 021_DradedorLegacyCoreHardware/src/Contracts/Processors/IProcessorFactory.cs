namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    using Dradedor.Legacy.Core.CommonTypes;
    using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;

    /// <summary>
    /// Defines the <see cref="IProcessorFactory" />.
    /// </summary>
    public interface IProcessorFactory
    {
        /// <summary>
        /// Creates a new instance of the <see cref="IProcessor"/>.
        /// </summary>
        /// <param name="type">The basic processor type.</param>
        /// <param name="eepromSocket">The I²C socket connected to the processor's EEPROM.</param>
        /// <param name="activator">The processor sound path activator.</param>
        /// <returns>Information of the processor.</returns>
        IProcessor Create(ProcessorType type, II2cSocket eepromSocket, IProcessorActivator activator);
    }
}
