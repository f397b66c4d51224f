/*
 * One-bit parity field over bit ranges of its parent, given as flat offset and length pairs.
 * Before the image is read, the bit is recomputed from the set bits in all ranges. After an image
 * is loaded, it is recomputed only to check, the loaded bit is restored, and a mismatch throws.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.Banks.Field
{
    public class ParityBit : Bank
    {
        /// <summary>
        /// Offset and length in bits of the parent, one per input pair.
        /// </summary>
        private class Range
        {
            public readonly int offset;

            public readonly int length;

            public Range(int offset, int length)
            {
                this.offset = offset;
                this.length = length;
            }
        }

        private readonly Range[] ranges;

        private readonly bool oddParity;

        public ParityBit(Bank parent, bool oddParity, params int[] inputRanges)
            : base(parent)
        {
            IncreaseSize(1);
            this.oddParity = oddParity;

            // For example, 0, 8, 16, 4 yields bits 0 to 7 and 16 to 19, while 0, 8, 16 throws; no
            // pairs gives an empty list.
            if ((inputRanges.Length % 2) != 0)
            {
                throw new ArgumentException("Parity field constructor: Additional ranges must be made up of pairs of both offset and length values");
            }

            this.ranges = new Range[inputRanges.Length / 2];
            for (int i = 0; i < (inputRanges.Length / 2); ++i)
            {
                this.ranges[i] = new Range(inputRanges[i * 2], inputRanges[i * 2 + 1]);
            }
        }

        protected override void PreImageGet()
        {
            ComputeAndSet();
        }

        protected override void PostImageSet()
        {
            // compute the real value
            var originalValue = GetBit();
            ComputeAndSet();
            var newValue = GetBit();

            // Restore the state, so that the value stored in the processor is exactly what is in the banks file
            SetBit(originalValue);

            if (originalValue != newValue)
            {
                throw new ArgumentException("Invalid parity bit");
            }
        }

        private void ComputeAndSet()
        {
            var parentBits = Parent.GetBits();
            // Ranges are summed independently, so a bit covered by two overlapping ranges counts
            // twice.
            var cardinality = 0;
            foreach (var range in ranges)
            {
                var subset = Subset(parentBits, range.offset, range.length);
                cardinality += Cardinality(subset);
            }

            // With odd parity, 4 set bits give 1 and 3 give 0, keeping the total odd; even parity
            // inverts this. No ranges gives a count of 0.
            if ((cardinality % 2) == 0)
            {
                SetBit(this.oddParity);
            }
            else
            {
                SetBit(!this.oddParity);
            }
        }
    }
}
