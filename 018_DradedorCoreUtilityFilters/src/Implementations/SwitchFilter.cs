/*
 * Picks a filter by comparing the input with the dictionary keys, and falls back to the default
 * filter when no key matches.
 */
using Dradedor.Core.Utility.Filters.Contracts;
using System;
using System.Collections.Generic;

namespace Dradedor.Core.Utility.Filters.Implementations
{
    internal class SwitchFilter<T, U> : IFilter<T, U>
    {
        private readonly IDictionary<T, IFilter<T, U>> cases;
        private readonly IFilter<T, U> defaultFilter;

        public SwitchFilter(IDictionary<T, IFilter<T, U>> cases, IFilter<T, U> defaultFilter)
        {
            this.cases = cases;
            this.defaultFilter = defaultFilter;
        }

        public U Apply(T input)
        {
            foreach (var item in cases)
            {
                // Uses each key's own Equals in enumeration order, not the dictionary's comparer;
                // a null input never matches, so it goes to the default.
                if (item.Key.Equals(input))
                {
                    return item.Value.Apply(input);
                }
            }

            return this.defaultFilter.Apply(input);
        }

    }

}
