/*
 * Chains same-typed filters: each filter gets the previous one's output, in constructor order, and
 * with no filters the input comes back unchanged.
 */
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters
{
	public class Combine<T> : IFilter<T, T>
	{
		private readonly IFilter<T, T>[] filters;

		public Combine(params IFilter<T, T>[] filters)
		{
			this.filters = filters;
		}

		public T Apply(T input)
		{
			T t = input;
			foreach (var f in filters)
				t = f.Apply(t);
			return t;
		}
	}
}
