/*
 * Collects integer ranges and tests whether a given range overlaps any of them. An empty
 * collection overlaps nothing. Duplicate ranges are allowed, and start is not checked against end.
 */
using System.Collections.Generic;

namespace Dradedor.Core.Hardware.Contracts.Processors
{
    public class Regions
    {
        private readonly List<Sequence> sequences = new List<Sequence>();

        public Regions()
        {
        }

        public void AddRegion(int start, int end)
        {
            sequences.Add(new Sequence(start, end));
        }

        public bool Intersects(int start, int end)
        {
            foreach (var sequence in sequences)
            {
                if (sequence.Intersects(new Sequence(start, end)))
                {
                    return true;
                }
            }

            return false;
        }

        private class Sequence
        {
            public Sequence(int start, int end)
            {
                Start = start;
                End = end;
            }

            public int Start { get; private set; }

            public int End { get; private set; }

            public bool Intersects(Sequence other)
            {
                // Bounds are inclusive, so one shared endpoint counts as overlap. For example,
                // [0,9] and [9,20] intersect, but [0,9] and [10,20] do not.
                return !(End < other.Start || Start > other.End);
            }
        }
    }
}
