/*
 * Base class for data logging records that are stored twice in EEPROM, as a primary and a mirror
 * copy. Read loads both copies and marks each one valid if its image parses. If both are valid,
 * the copy with the larger master time is used, and a tie goes to the primary. If only one is
 * valid, that one is used; if neither is, Read throws. Subclasses supply the banks, addresses and
 * master times, and switch which copy their getters read.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using System;
using System.Threading;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public abstract class Segment
    {
        /// <summary>
        /// Both flags start as true, so IsValid reports true for instances that were built from
        /// values and never read.
        /// </summary>
        private bool isPrimarySegmentValid = true;
        private bool isMirrorSegmentValid = true;

        protected abstract Bank GetPrimarySegment();
        protected abstract Bank GetMirrorSegment();
        protected abstract int GetPrimarySegmentAddress();
        protected abstract int GetMirrorSegmentAddress();
        protected abstract int GetPrimarySegmentMasterTime();
        protected abstract int GetMirrorSegmentMasterTime();
        protected abstract void SetUsedSegment(bool useMirror);

        public bool IsValid => isPrimarySegmentValid || isMirrorSegmentValid;

        internal void Read(IEeprom eeprom, CancellationToken cancellationToken)
        {
            var primarySegment = GetPrimarySegment();
            var mirrorSegment = GetMirrorSegment();

            isPrimarySegmentValid = ReadSegment(eeprom, primarySegment, GetPrimarySegmentAddress(), cancellationToken);
            isMirrorSegmentValid = ReadSegment(eeprom, mirrorSegment, GetMirrorSegmentAddress(), cancellationToken);

            if (isPrimarySegmentValid && isMirrorSegmentValid)
            {
                if (GetPrimarySegmentMasterTime() < GetMirrorSegmentMasterTime())
                {
                    SetUsedSegment(useMirror: true);
                }
                else
                {
                    SetUsedSegment(useMirror: false);
                }
            }
            else if (isPrimarySegmentValid)
            {
                SetUsedSegment(useMirror: false);
            }
            else if (isMirrorSegmentValid)
            {
                SetUsedSegment(useMirror: true);
            }
            else
            {
                // Both flags have already been set to false at this point, so IsValid reports
                // false after the throw.
                throw new InvalidOperationException("Both datalogging segments are damaged and can therefore not be parsed.");
            }
        }

        private bool ReadSegment(IEeprom eeprom, Bank bank, int address, CancellationToken cancellationToken)
        {
            // The byte count is the bank size in bits divided by 8, with any remainder dropped.
            // The EEPROM read is outside the try block, so a failure in the read itself propagates
            // instead of marking the copy damaged.
            var image = eeprom.Read(address, bank.SizeInBits() / 8, cancellationToken);
            try
            {
                bank.SetFromImage(image);
                return true;
            }
            catch (Exception)
            {
                // Any exception while parsing marks only this copy as damaged, so one bad copy
                // doesn't stop Read.
                return false;
            }
        }
    }
}
