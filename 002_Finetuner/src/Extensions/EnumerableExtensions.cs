/*
 * General sequence helpers: an emptiness test, a side-effect loop over items, and an element count
 * for a non-generic IEnumerable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool IsEmpty<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source), "Enumerable cannot be null.");

            // Any stops at the first element, so the sequence is not walked in full.
            return !source.Any();
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Runs action on each item in order. A null source has no guard here and fails when
            // the foreach starts.
            foreach (var item in source) action(item);
        }

        public static int Count(this IEnumerable source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source), "Enumerable cannot be null.");

            var size = 0;

            var enumerator = source.GetEnumerator();
            // Counts by walking the enumerator to the end, so the sequence is enumerated fully
            // once.
            while(enumerator.MoveNext())
            {
                size++;
            }

            return size;
        }
    }
}
