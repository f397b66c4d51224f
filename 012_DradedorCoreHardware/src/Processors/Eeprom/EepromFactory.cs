/*
 * Maps an EEPROM type, or a processor type, to a configured Eeprom instance. The AT24CM01UUMT type
 * is the only one it builds, and every listed processor type resolves to it. Any other value
 * throws ArgumentException.
 */
using System;

using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Processors.Eeprom
{
    class EepromFactory : IEepromFactory
    {
        public IEeprom Create(EepromType type, II2cSocket socket, Regions criticalRegions)
        {
            switch (type)
            {
                case EepromType.AT24CM01UUMT:
                    return new Eeprom(new EepromDescriptionAT24CM01UUMT(), socket, criticalRegions);
                default:
                    throw new ArgumentException($"EEPROM type '{type}' is not supported by the factory.");
            }
        }

        /// <summary>
        /// The processor-type overload delegates to the EEPROM-type overload, so adding a new
        /// EEPROM type needs a case in both switches.
        /// </summary>
        public IEeprom Create(ProcessorType processorType, II2cSocket socket, Regions criticalRegions)
        {
            switch (processorType)
            {
                case ProcessorType.MXA2309AF1:
                case ProcessorType.MXA2309AF2:
                case ProcessorType.MXA2309AG:
                case ProcessorType.MXA2307:
                case ProcessorType.MXA3309AF:
                case ProcessorType.MXA3305:
                    return Create(EepromType.AT24CM01UUMT, socket, criticalRegions);
                default:
                    throw new ArgumentException($"Processor type '{processorType}' is not supported for EEPROM creation.");
            }
        }
    }
}
