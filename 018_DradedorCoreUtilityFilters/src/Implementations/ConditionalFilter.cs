/*
 * Sends each input to one of two filters depending on a predicate, and runs only the chosen
 * branch.
 */
using Dradedor.Core.Utility.Filters.Contracts;
using System;

namespace Dradedor.Core.Utility.Filters.Implementations
{
    internal class ConditionalFilter<T, U> : IFilter<T, U>
    {
        private readonly Func<T, bool> condition;
        private readonly IFilter<T, U> ifBranchFilter;
        private readonly IFilter<T, U> elseBranchFilter;

        public ConditionalFilter(Func<T, bool> condition, IFilter<T, U> ifBranchFilter, IFilter<T, U> elseBranchFilter)
        {
            this.condition = condition;
            this.ifBranchFilter = ifBranchFilter;
            this.elseBranchFilter = elseBranchFilter;
        }

        public U Apply(T input)
        {
            // The predicate runs once per call, before either branch; for input 5 with condition x
            // > 3, only the if-branch runs.
            if (this.condition(input))
            {
                return this.ifBranchFilter.Apply(input);
            }
            else
            {
                return this.elseBranchFilter.Apply(input);
            }
        }

        public override string ToString()
        {
            // The predicate itself is not rendered, only each branch's own text, giving for
            // example IF(...) [A] ELSE [B].
            return "IF(...) [" + this.ifBranchFilter.ToString() + "] ELSE [" + this.elseBranchFilter.ToString() + "]";
        }
    }
}
