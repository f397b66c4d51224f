/*
 * Switchable data logging segment holding the last session time, a boot count and coil state
 * counters. It is read as a primary and a mirror copy through Segment. DataTimeLastSession serves
 * as the master time, so when both copies parse, the one with the larger value is used. The
 * internal constructor is for reading from EEPROM. The public constructor fills only the primary
 * copy from the given values.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public sealed class SegmentSwitchable : Segment
    {
        /// <summary>
        /// The two copies lie 0x80 apart, half the spacing used by the always segment.
        /// </summary>
        internal const int PrimarySegmentAddress = 0x1F200;
        internal const int MirrorSegmentAddress = 0x1F280;

        private readonly DataLoggingSwitchableParameterSet primarySegment = new DataLoggingSwitchableParameterSet();
        private readonly DataLoggingSwitchableParameterSet mirrorSegment = new DataLoggingSwitchableParameterSet();

        /// <summary>
        /// The copy the getters read. It starts as the primary, so values set by the public
        /// constructor are the ones returned.
        /// </summary>
        private DataLoggingSwitchableParameterSet usedSegment;

        internal SegmentSwitchable()
        {
            usedSegment = primarySegment;
        }

        public SegmentSwitchable(
            int dataTimeLastSession,
            int numberBootsRes,
            int dlCoilStatePowerOff,
            int dlCoilStateCoilOn,
            int dlCoilStateCoilOff,
            int dlCoilStateReceivedDataNotDecoded,
            int dlCoilStateNoDataReceived,
            int dlCoilCoilOffEvents)
            : this()
        {
            // Only the primary copy is written; the mirror set stays as it was when constructed.
            usedSegment.DataTimeLastSession.Set(dataTimeLastSession);
            usedSegment.NumberBootsRes.Set(numberBootsRes);
            usedSegment.DlCoilStatePowerOff.Set(dlCoilStatePowerOff);
            usedSegment.DlCoilStateCoilOn.Set(dlCoilStateCoilOn);
            usedSegment.DlCoilStateCoilOff.Set(dlCoilStateCoilOff);
            usedSegment.DlCoilStateReceivedDataNotDecoded.Set(dlCoilStateReceivedDataNotDecoded);
            usedSegment.DlCoilStateNoDataReceived.Set(dlCoilStateNoDataReceived);
            usedSegment.DlCoilCoilOffEvents.Set(dlCoilCoilOffEvents);
        }

        public int DataTimeLastSession => usedSegment.DataTimeLastSession.Get();
        public int NumberBootsRes => usedSegment.NumberBootsRes.Get();
        public int DlCoilStatePowerOff => usedSegment.DlCoilStatePowerOff.Get();
        public int DlCoilStateCoilOn => usedSegment.DlCoilStateCoilOn.Get();
        public int DlCoilStateCoilOff => usedSegment.DlCoilStateCoilOff.Get();
        public int DlCoilStateReceivedDataNotDecoded => usedSegment.DlCoilStateReceivedDataNotDecoded.Get();
        public int DlCoilStateNoDataReceived => usedSegment.DlCoilStateNoDataReceived.Get();
        public int DlCoilCoilOffEvents => usedSegment.DlCoilCoilOffEvents.Get();

        protected override Bank GetPrimarySegment()
        {
            return primarySegment;
        }

        protected override Bank GetMirrorSegment()
        {
            return mirrorSegment;
        }

        protected override int GetPrimarySegmentAddress()
        {
            return PrimarySegmentAddress;
        }

        protected override int GetMirrorSegmentAddress()
        {
            return MirrorSegmentAddress;
        }

        protected override int GetPrimarySegmentMasterTime()
        {
            // The last session time serves as the master time when choosing between the copies.
            return primarySegment.DataTimeLastSession.Get();
        }

        protected override int GetMirrorSegmentMasterTime()
        {
            return mirrorSegment.DataTimeLastSession.Get();
        }

        protected override void SetUsedSegment(bool useMirror)
        {
            usedSegment = useMirror ? mirrorSegment : primarySegment;
        }
    }
}
