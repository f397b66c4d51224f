/*
 * Drives an IRawSegmentBuilder through a fixed order to read raw data logging from an EEPROM. The
 * order is the system EEPROM segment, the always segment, the switchable segment, then
 * switchable-setting segments 0 to 4. It ends by asking the builder for the assembled result,
 * stamped with local DateTime.Now. The same cancellation token is passed to every step.
 */
using System;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;

namespace Dradedor.Core.Hardware.Processors.Asp2.DataLogging
{
    internal class RawDataLoggingDirector
    {
        private readonly IRawSegmentBuilder builder;

        internal RawDataLoggingDirector(IRawSegmentBuilder builder)
        {
            this.builder = builder;
        }

        internal RawDataLogging ConstructRawDataLogging(IEeprom eeprom, System.Threading.CancellationToken cancellationToken)
        {
            this.builder.BuildSystemEepromSegment(eeprom, cancellationToken);

            this.builder.BuildAlwaysSegment(eeprom, cancellationToken);

            this.builder.BuildSwitchableSegment(eeprom, cancellationToken);

            // The bound of 5 must stay within RawSegmentBuilder's five-slot array, because an
            // index of 5 or more would fail there.
            for (var index = 0; index < 5; index++)
            {
                this.builder.BuildSwitchableSettingSegment(index, eeprom, cancellationToken);
            }

            return this.builder.GetRawDataLogging(DateTime.Now);
        }
    }
}
