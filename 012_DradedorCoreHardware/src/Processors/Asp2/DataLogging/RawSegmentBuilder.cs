/*
 * Collects EEPROM segments one Build call at a time and holds them in fields until
 * GetRawDataLogging combines them with a caller-given timestamp. Each Build call creates a new
 * segment, reads it from the EEPROM, and replaces any earlier segment of that kind. Nothing checks
 * that every segment was built, so a segment that was never built is passed on as null.
 */
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using System;

namespace Dradedor.Core.Hardware.Processors.Asp2.DataLogging
{
    internal class RawSegmentBuilder : IRawSegmentBuilder
    {
        private SegmentSystemEeprom segmentSystemEeprom;
        private SegmentAlways segmentAlways;
        /// <summary>
        /// One slot per setting number. A setting outside 0 to 4 throws IndexOutOfRangeException in
        /// BuildSwitchableSettingSegment, and that happens only after the segment has already been
        /// read.
        /// </summary>
        private readonly SegmentSwitchableSetting[] segmentSwitchableSetting = new SegmentSwitchableSetting[5];
        private SegmentSwitchable segmentSwitchable;

        public void BuildSystemEepromSegment(IEeprom eeprom, System.Threading.CancellationToken cancellationToken)
        {
            this.segmentSystemEeprom = new SegmentSystemEeprom();
            // The field is assigned before Read, so if Read throws, for example on cancellation,
            // the field keeps the new instance and not the earlier one.
            this.segmentSystemEeprom.Read(eeprom, cancellationToken);
        }

        public void BuildAlwaysSegment(IEeprom eeprom, System.Threading.CancellationToken cancellationToken)
        {
            this.segmentAlways = new SegmentAlways();
            this.segmentAlways.Read(eeprom, cancellationToken);
        }

        public void BuildSwitchableSegment(IEeprom eeprom, System.Threading.CancellationToken cancellationToken)
        {
            this.segmentSwitchable = new SegmentSwitchable();
            this.segmentSwitchable.Read(eeprom, cancellationToken);
        }

        public void BuildSwitchableSettingSegment(int setting, IEeprom eeprom, System.Threading.CancellationToken cancellationToken)
        {
            var segment = new SegmentSwitchableSetting(setting);
            // Read runs before the store, so a failing read leaves the slot for this setting
            // unchanged.
            segment.Read(eeprom, cancellationToken);
            this.segmentSwitchableSetting[setting] = segment;
        }

        public RawDataLogging GetRawDataLogging(DateTime readTimestamp)
        {
            // The timestamp comes from the caller, so it records when assembly was requested, not
            // when each segment was read.
            return new RawDataLogging(this.segmentSystemEeprom, this.segmentAlways, this.segmentSwitchable,
                this.segmentSwitchableSetting, readTimestamp);
        }
    }
}
