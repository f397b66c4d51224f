/*
 * Computes a one-bit parity over offset/length ranges of a parent bank's bits. Reads refresh the
 * bit from the parent before the image is taken. Writes are checked by recomputing the bit and
 * rejecting a mismatch.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field
{
    public class ParityBit : Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank
    {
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

        public ParityBit(Dradedor.Legacy.SignalProcessing.Asp2.Banks.Bank parent, bool oddParity, params int[] inputRanges)
            : base(parent)
        {
            IncreaseSize(1);

            this.oddParity = oddParity;

            // Ranges arrive flat as offset, length pairs: (0, 4, 8, 4) covers bits 0-3 and 8-11.
            // An odd count throws.
            if (inputRanges.Length % 2 != 0)
            {
                throw new ArgumentException(
                    "Parity field constructor: Additional ranges must be made up of pairs of both offset and length values");
            }
            this.ranges = new Range[inputRanges.Length / 2];
            for (int i = 0; i < inputRanges.Length / 2; i++)
            {
                this.ranges[i] = new Range(inputRanges[i * 2], inputRanges[i * 2 + 1]);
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
            bool thisWriteValue = GetBit();
            ComputeAndSet();

            bool trueValue = GetBit();
            // The written bit is restored before the check, so the field keeps the written value
            // even when the exception is thrown.
            SetBit(thisWriteValue);
            if (thisWriteValue != trueValue)
            {
                throw new ArgumentException("Invalid parity bit");
            }
        }

        private void ComputeAndSet()
        {
            var parentBits = Parent.GetBits();

            var sum = 0;
            foreach (Range r in ranges)
            {
                var subset = Bank.Subset(parentBits, r.offset, r.length);
                sum += Bank.Cardinality(subset);
            }
            // If one range has 3 set bits and another has 2, the sum is 5. For odd parity the bit
            // becomes false, keeping the total at 5; for even parity it becomes true, making 6.
            // With no ranges the sum is 0 and the bit equals oddParity.
            if (sum % 2 == 0)
            {
                SetBit(oddParity);
            }
            else
            {
                SetBit(!oddParity);
            }
        }
    }
}
