/*
 * Bundles the segments read from a processor's data logging memory with the time they were read.
 * The constructor stores the segments as given but copies the setting list into a new array, so
 * later changes to the caller's list don't reach this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public sealed class RawDataLogging
    {
        public RawDataLogging(SegmentSystemEeprom segmentSystemEeprom, SegmentAlways segmentAlways, SegmentSwitchable segmentSwitchable, IReadOnlyList<SegmentSwitchableSetting> segmentSwitchableSetting, DateTime readTimestamp)
        {
            SegmentSystemEeprom = segmentSystemEeprom;
            SegmentAlways = segmentAlways;
            SegmentSwitchable = segmentSwitchable;
            // A null list throws here.
            SegmentSwitchableSetting = segmentSwitchableSetting.ToArray();
            ReadTimestamp = readTimestamp;
        }

        public DateTime ReadTimestamp { get; }
        public SegmentSystemEeprom SegmentSystemEeprom { get; }
        public SegmentAlways SegmentAlways { get; }
        public SegmentSwitchable SegmentSwitchable { get; }
        public IReadOnlyList<SegmentSwitchableSetting> SegmentSwitchableSetting { get; }
    }
}
