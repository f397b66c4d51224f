/*
 * Single-copy segment holding two EEPROM error flags, read from one fixed address with no mirror.
 * Unlike Segment, it does not tolerate a parse failure: Read sets IsValid to false and throws
 * InvalidOperationException.
 */
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using System;
using System.Threading;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public sealed class SegmentSystemEeprom
    {
        internal const int SegmentAddress = 0x1FFB0;

        private readonly DataLoggingSystemEepromParameterSet segment = new DataLoggingSystemEepromParameterSet();

        /// <summary>
        /// True until a Read fails, including for instances built from flag values.
        /// </summary>
        public bool IsValid { get; private set; } = true;

        internal SegmentSystemEeprom() { }

        /// <summary>
        /// The please-fix flag comes first and the cannot-fix flag second; both are written
        /// straight into the segment.
        /// </summary>
        public SegmentSystemEeprom(bool errrorDetectedPleaseFix, bool errorDetectedCannotFix)
        {
            segment.ErrorDetectedCannotFix.Set(errorDetectedCannotFix);
            segment.ErrorDetectedPleaseFix.Set(errrorDetectedPleaseFix);
        }

        public bool ErrorDetectedPleaseFix => segment.ErrorDetectedPleaseFix.Get();
        public bool ErrorDetectedCannotFix => segment.ErrorDetectedCannotFix.Get();

        internal void Read(IEeprom eeprom, CancellationToken cancellationToken)
        {
            var image = eeprom.Read(SegmentAddress, segment.SizeInBits() / 8, cancellationToken);

            try
            {
                segment.SetFromImage(image);
                IsValid = true;
            }
            catch (ArgumentException)
            {
                // Only an ArgumentException from parsing is converted here. Other exceptions, such
                // as those from the EEPROM read outside the try block, propagate unchanged.
                IsValid = false;
                throw new InvalidOperationException("The datalogging eeprom segment can not be parsed.");
            }
        }
    }
}
