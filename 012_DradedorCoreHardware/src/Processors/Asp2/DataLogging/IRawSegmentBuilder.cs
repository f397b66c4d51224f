/*
 * Build methods return nothing, so the implementation must keep each segment read from the EEPROM
 * until GetRawDataLogging assembles them with the given read timestamp.
 */
using System;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;

namespace Dradedor.Core.Hardware.Processors.Asp2.DataLogging
{
    internal interface IRawSegmentBuilder
    {
        void BuildSystemEepromSegment(IEeprom eeprom, CancellationToken cancellationToken);
        void BuildAlwaysSegment(IEeprom eeprom, CancellationToken cancellationToken);
        void BuildSwitchableSegment(IEeprom eeprom, CancellationToken cancellationToken);
        void BuildSwitchableSettingSegment(int setting, IEeprom eeprom, CancellationToken cancellationToken);

        /// <summary>
        /// Takes only a timestamp, so its result depends on the Build calls made earlier on the
        /// same instance.
        /// </summary>
        RawDataLogging GetRawDataLogging(DateTime readTimestamp);
    }
}
