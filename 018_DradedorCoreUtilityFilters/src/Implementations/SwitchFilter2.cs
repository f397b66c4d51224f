/*
 * Picks a filter by testing the input against the predicate keys in turn, applying the first match
 * or else the default filter. ToString lists each case's filter, followed by the default.
 */
using Dradedor.Core.Utility.Filters.Contracts;
using System;
using System.Collections.Generic;
using System.Text;

namespace Dradedor.Core.Utility.Filters.Implementations
{
    internal class SwitchFilter2<T, U> : IFilter<T, U>
    {
        private readonly IDictionary<Func<T, bool>, IFilter<T, U>> cases;
        private readonly IFilter<T, U> defaultFilter;

        public SwitchFilter2(IDictionary<Func<T, bool>, IFilter<T, U>> cases, IFilter<T, U> defaultFilter)
        {
            this.cases = cases;
            this.defaultFilter = defaultFilter;
        }

        public U Apply(T input)
        {
            foreach (var item in cases)
            {
                // When several predicates accept the input, the dictionary's enumeration order
                // decides which filter runs.
                if (item.Key(input))
                {
                    return item.Value.Apply(input);
                }
            }

            return this.defaultFilter.Apply(input);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append("SWITCH(...) [");

            // Tracks whether any case has been written, so separators appear only between entries
            // and before DEFAULT. For example, two cases give SWITCH(...) [CASE: A, CASE: B,
            // DEFAULT: D], and no cases give SWITCH(...) [DEFAULT: D].
            bool first = true;
            foreach (var item in cases)
            {
                if (first) first = false;
                else sb.Append(", ");

                sb.Append("CASE: " + item.Value.ToString());
            }

            if (!first)
                sb.Append(", ");

            sb.Append("DEFAULT: " + this.defaultFilter.ToString());

            sb.Append("]");

            return sb.ToString();
        }
    }
}
