/*
 * Builds an EEPROM accessor over an I2C socket, chosen by EEPROM type or by processor type,
 * together with its critical regions.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors
{
    using Connectivity.I2c;
    using Dradedor.Core.CommonTypes;

    public interface IEepromFactory
    {
        IEeprom Create(EepromType type, II2cSocket socket, Regions criticalRegions);

        IEeprom Create(ProcessorType processorType, II2cSocket socket, Regions criticalRegions);
    }
}
