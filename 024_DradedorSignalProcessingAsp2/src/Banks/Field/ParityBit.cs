/*
 * A single parity bit over one or more bit ranges of the parent bank. inputRanges is read as
 * offset/length pairs: (0, 7, 8, 4) gives a range at 0 of length 7 and one at 8 of length 4.
 * Before an image is read the bit is recomputed. After one is written, a fresh value is compared
 * with the received bit, and the received bit is restored before any throw.
 */
using System;

namespace Dradedor.SignalProcessing.Asp2.Banks.Field
{
    public class ParityBit : Bank
    {
        private readonly Range[] ranges;
        private readonly bool oddParity;

        public ParityBit(Bank parent, bool oddParity, params int[] inputRanges) : base(parent)
        {
            IncreaseSize(1);
            this.oddParity = oddParity;
            // An odd count of numbers cannot form pairs and throws. Passing no numbers gives no
            // ranges, so the count of set bits is always zero.
            if (inputRanges.Length % 2 != 0)
            {
                throw new ArgumentException(
                    "Parity field constructor: Additional ranges must be made up of pairs of both offset and length values");
            }

            ranges = new Range[inputRanges.Length / 2];

            for (var i = 0; i < inputRanges.Length / 2; i++)
            {
                ranges[i] = new Range(inputRanges[i * 2], inputRanges[i * 2 + 1]);
            }
        }

        protected override void PreImageGet()
        {
            base.PreImageGet();
            ComputeAndSet();
        }

        protected override void PostImageSet()
        {
            base.PostImageSet();

            var setParity = GetBit();
            ComputeAndSet();
            var computedParity = GetBit();
            SetBit(setParity);

            if (setParity != computedParity)
            {
                throw new ArgumentException("Invalid parity bit");
            }
        }

        private void ComputeAndSet()
        {
            var value = Parent.GetBits();
            var totalCardinality = 0;
            foreach (var range in ranges)
            {
                var subset = Subset(value, range.offset, range.length);
                totalCardinality += Cardinality(subset);
            }

            // The bit makes the total including itself match the parity. With oddParity true and 3
            // set bits, the count is odd, so the bit is 0 and the total stays odd. With no ranges,
            // the bit always equals oddParity.
            if (totalCardinality % 2 == 0)
            {
                SetBit(oddParity);
            }
            else
            {
                SetBit(!oddParity);
            }
        }


        /// <summary>
        /// The offset and length are bit positions within the parent's bits, passed to Subset.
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
    }
}
