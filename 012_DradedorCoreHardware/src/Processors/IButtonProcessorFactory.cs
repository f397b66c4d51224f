/*
 * Builds a processor and its coil together. The processor gets an I2C socket for its EEPROM and an
 * activator, and the coil gets a coil socket. Both come back as one named tuple.
 */
namespace Dradedor.Core.Hardware.Processors
{
    using Hardware.Coils;
    using Dradedor.Core.CommonTypes;
    using Dradedor.Core.Hardware.Contracts.Connectivity;
    using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
    using Dradedor.Core.Hardware.Contracts.Processors;

    internal interface IButtonProcessorFactory
    {
        (IProcessor Processor, IProcessorCoil ProcessorCoil) Create(
            ProcessorType processorType,
            II2cSocket processorEepromSocket,
            IProcessorActivator processorActivator,
            ProcessorCoilType coilType,
            ICoilSocket coilSocket);
    }
}
