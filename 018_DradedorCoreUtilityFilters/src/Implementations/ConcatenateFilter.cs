/*
 * Chains two filters so that the first filter's output becomes the second filter's input.
 */
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Utility.Filters.Implementations
{
    internal class ConcatenateFilter<T, T1, U> : IFilter<T, U>
    {
        private readonly IFilter<T, T1> firstFilter;
        private readonly IFilter<T1, U> secondFilter;

        public ConcatenateFilter(IFilter<T, T1> firstFilter, IFilter<T1, U> secondFilter)
        {
            this.firstFilter = firstFilter;
            this.secondFilter = secondFilter;
        }

        public U Apply(T input)
        {
            // Runs strictly in sequence; if the first filter throws, the second is never called.
            return this.secondFilter.Apply(this.firstFilter.Apply(input));
        }
    }
}
