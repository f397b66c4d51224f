/*
 * Starts every filter on the same input concurrently and returns the result of whichever task
 * completes first.
 */
using Dradedor.Core.Utility.Filters.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dradedor.Core.Utility.Filters.Implementations
{
    internal class ParallelFirstFilter<T, U> : IFilter<T, U>
    {
        private readonly IEnumerable<IFilter<T, U>> filters;

        public ParallelFirstFilter(IEnumerable<IFilter<T, U>> filters)
        {
            this.filters = filters;
        }

        public U Apply(T input)
        {
            List<Task<U>> tasks = new List<Task<U>>();

            foreach (var filter in this.filters)
            {
                tasks.Add(Task.Run(() => filter.Apply(input)));
            }

            var taskArray = tasks.ToArray();

            // WaitAny returns the first completed task, faulted ones included, so a thrown
            // exception can surface through Result. Unfinished tasks keep running and their
            // results are dropped. An empty filter list makes WaitAny throw.
            int indexFirstReady = Task.WaitAny(taskArray);

            var result = tasks[indexFirstReady].Result;

            return result;
        }
    }
}
