/*
 * Records closed integer ranges and reports whether a queried range overlaps any of them. Both
 * ends count, so [2,5] and [5,8] intersect. An empty collection intersects nothing, and ranges are
 * kept as added, with no merging.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common
{
	public class SequenceCollection
	{
		private readonly List<Sequence> _sequences = new List<Sequence>();

		public void AddSequence(int start, int end)
		{
			_sequences.Add(new Sequence(start, end));
		}

		public bool Intersects(int start, int end)
		{
			return _sequences.Any(s => s.Intersects(new Sequence(start, end)));
		}

		private class Sequence
		{
			private readonly int _start;
			private readonly int _end;

			public Sequence(int start, int end)
			{
				_start = start;
				_end = end;
			}

			public bool Intersects(Sequence test)
			{
				// Two closed ranges overlap when each starts no later than the other ends, so a
				// stored [1,3] against a test of [4,6] fails this first check.
				if (_end >= test._start)
				{
					return !(_start > test._end);
				}
				return false;
			}
		}
	}
}
