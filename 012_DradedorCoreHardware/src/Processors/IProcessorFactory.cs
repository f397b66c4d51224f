/*
 * Builds an IProcessor from a processor type, the I2C socket reaching its EEPROM, and an
 * activator.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Processors
{
    internal interface IProcessorFactory
    {
        IProcessor Create(
            ProcessorType type,
            II2cSocket eepromSocket,
            IProcessorActivator activator);
    }
}
