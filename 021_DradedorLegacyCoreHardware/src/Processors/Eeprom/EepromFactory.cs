/*
 * Maps an EEPROM type, or a processor type, to an Eeprom instance with the matching description.
 * The processor-type overload lists the processor types it accepts and routes every one of them
 * through the EEPROM-type overload to the AT24CM01UUMT description. Any other value in either
 * overload throws ArgumentException.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Utility.Common;
using System;

namespace Dradedor.Legacy.Core.Hardware.Processors.Eeprom
{
    public class EepromFactory : IEepromFactory
    {
        public IEeprom Create(EepromType type, II2cSocket socket, SequenceCollection criticalRegions)
        {
            switch (type)
            {
                case EepromType.AT24CM01UUMT:
                    // Each call builds a new Eeprom, whose constructor checks the description's
                    // page size against its chunk size.
                    return new Eeprom(new EepromDescriptionAT24CM01UUMT(), socket, criticalRegions);

                default:
                    throw new ArgumentException($"EEPROM type '{type}' is not supported by the factory.");
            }
        }

        /// <summary>
        /// This list is wider than the set ProcessorFactory builds. For example, Asp2CrsUC2Standard
        /// and Fi10Legacy get an EEPROM here, although ProcessorFactory rejects them.
        /// </summary>
        public IEeprom Create(ProcessorType processorType, II2cSocket socket, SequenceCollection criticalRegions)
        {
            switch (processorType)
            {
                case ProcessorType.Asp2AkuStandard:
                case ProcessorType.Asp2AkuAutomotive:
                case ProcessorType.Asp2CrsFionaStandard:
                case ProcessorType.Asp2CrsFionaAutomotive:
                case ProcessorType.Asp2WinCrsButton3:
                case ProcessorType.Asp2CrsKappaWc:
                case ProcessorType.Asp2CrsKappaStandard:
                case ProcessorType.Asp2CrsKappaAutomotive:
                case ProcessorType.Asp2CrsUC2Standard:
                case ProcessorType.Asp2CrsUC2Automotive:
                case ProcessorType.Fi10Legacy:
                case ProcessorType.Fi10Extension:
                    return Create(EepromType.AT24CM01UUMT, socket, criticalRegions);

                default:
                    throw new ArgumentException($"Processor type '{processorType}' is not supported for EEPROM creation.");
            }
        }
    }
}
