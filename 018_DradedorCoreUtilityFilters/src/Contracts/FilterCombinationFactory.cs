/*
 * Builds composite filters from smaller ones while keeping the implementation types internal, so
 * callers only ever handle IFilter<T, U>. Every method returns an IFilter, so its result can be
 * passed back in to nest conditionals, switches, chains and parallel runs. Arguments are passed
 * through unchecked, so a null only surfaces when the built filter is applied.
 */
using Dradedor.Core.Utility.Filters.Implementations;
using System;
using System.Collections.Generic;

namespace Dradedor.Core.Utility.Filters.Contracts
{

    public static class FilterCombinationFactory<T, U>
    {
        public static IFilter<T, U> Conditional(Func<T, bool> condition, IFilter<T, U> ifBranchFilter, IFilter<T, U> elseBranchFilter)
        {
            return new ConditionalFilter<T, U>(condition, ifBranchFilter, elseBranchFilter);
        }

        public static IFilter<T, U> Switch(IDictionary<T, IFilter<T, U>> cases, IFilter<T, U> defaultFilter)
        {
            return new SwitchFilter<T, U>(cases, defaultFilter);
        }

        public static IFilter<T, U> Switch(IDictionary<Func<T, bool>, IFilter<T, U>> cases, IFilter<T, U> defaultFilter)
        {
            return new SwitchFilter2<T, U>(cases, defaultFilter);
        }

        /// <summary>
        /// X is the intermediate type, inferred from the arguments: the first filter's output type
        /// must match the second filter's input type.
        /// </summary>
        public static IFilter<T, U> Concatenate<X>(IFilter<T, X> firstFilter, IFilter<X, U> secondFilter)
        {
            return new ConcatenateFilter<T, X, U>(firstFilter, secondFilter);
        }

        public static IFilter<T, U> ParallelAggregate<U1, U2>(IFilter<T, U1> filter1, IFilter<T, U2> filter2, IAggregator<U1, U2, U> aggregator)
        {
            return new ParallelAggregateFilter<T, U1, U2, U>(filter1, filter2, aggregator);
        }

        public static IFilter<T, U> ParallelFirst(IEnumerable<IFilter<T, U>> filters)
        {
            return new ParallelFirstFilter<T, U>(filters);
        }

    }
}
