/*
 * Applies two filters to the same input concurrently on the thread pool, then combines both
 * results with the aggregator once both have finished.
 */
using Dradedor.Core.Utility.Filters.Contracts;
using System.Threading.Tasks;

namespace Dradedor.Core.Utility.Filters.Implementations
{
    internal class ParallelAggregateFilter<T, U1, U2, U> : IFilter<T, U>
    {
        private readonly IFilter<T, U1> firstFilter;
        private readonly IFilter<T, U2> secondFilter;
        private readonly IAggregator<U1, U2, U> aggregator;

        public ParallelAggregateFilter(IFilter<T, U1> firstFilter, IFilter<T, U2> secondFilter, IAggregator<U1, U2, U> aggregator)
        {
            this.firstFilter = firstFilter;
            this.secondFilter = secondFilter;
            this.aggregator = aggregator;
        }

        public U Apply(T input)
        {
            // Both tasks receive the same input object, so the two filters may read it at the same
            // time.
            var t1 = Task.Run<U1>(() =>
            {
                return this.firstFilter.Apply(input);
            });

            var t2 = Task.Run<U2>(() =>
            {
                return this.secondFilter.Apply(input);
            });

            // Blocks until both tasks end; if either throws, WaitAll raises an AggregateException
            // and the aggregator is never called.
            Task.WaitAll(t1, t2);

            return this.aggregator.Aggregate(t1.Result, t2.Result);
        }
    }
}
