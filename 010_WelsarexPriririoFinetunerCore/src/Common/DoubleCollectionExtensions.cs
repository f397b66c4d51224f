using System;
using System.Collections.Generic;
using System.Linq;
using Welsarex.Core;
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    /// <summary>
    /// Provides capabilities to work with collections of doubles.
    /// </summary>
    [PublicAPI]
    public static class DoubleCollectionExtensions
    {
        /// <summary>
        /// Rounds down the values to the nearest integers and then gives back points to targeted sum by
        /// working top down iteratively 
        /// </summary>
        /// <returns>output values transformed into int that add up to the targetSum</returns>
        public static IList<int> RoundDownAndDistribute(this IList<double> values, int targetValue)
        {
            // Negative inputs are rejected because flooring would push them further from the
            // target.
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Any(v => v < 0)) throw new ArgumentOutOfRangeException(nameof(values));

            var outValues = values.Select(x => (int)Math.Floor(x)).ToArray();

            // Points still owed after flooring. Example: 1.6, 2.3, 1.1 floor to 1, 2, 1 (sum 4);
            // target 5 leaves 1.
            var pointCount = targetValue - outValues.Sum();

            if (pointCount < 0) throw new ArgumentOutOfRangeException("Negative target value", "Target value to be distributed cannot be negative.");

            if (pointCount == 0) return outValues;

            // Fractional parts in descending order, so the 1 point goes to 1.6, giving 2, 2, 1.
            var sortedValueIndices = values
                .Zip(Enumerable.Range(0, values.Count), (v, i) => new {Value = v, Index = i})
                .OrderByDescending(p => p.Value - outValues[p.Index])
                .Select(p => p.Index).ToList();

            // Repeats the order enough times to cover pointCount. An empty list takes nothing, so
            // the points stay unplaced and the result's sum falls short of the target.
            var maxInnerLoopIterationCount = pointCount / Math.Max(values.Count, 1) + 1;

            Enumerable.Repeat(sortedValueIndices, maxInnerLoopIterationCount)
                .SelectMany(x => x)
                .Take(pointCount)
                .ForEach(x => outValues[x] += 1);

            return outValues;
        }
    }
}
