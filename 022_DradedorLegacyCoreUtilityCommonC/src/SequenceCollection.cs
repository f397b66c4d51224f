using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Legacy.Core.Utility.Common
{
    /// <summary>Set of closed integer ranges, to test whether a range overlaps any stored one.</summary>
    public class SequenceCollection
    {
        private readonly List<(int Start, int End)> sequences = new List<(int Start, int End)>();

        public void AddSequence(int start, int end) => sequences.Add((start, end));

        /// <summary>Both ends are inclusive: 1..3 and 3..5 intersect, 1..3 and 4..5 do not.</summary>
        public bool Intersects(int start, int end) => sequences.Any(s => s.End >= start && s.Start <= end);
    }
}
