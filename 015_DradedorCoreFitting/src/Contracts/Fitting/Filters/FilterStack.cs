using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters
{
	public class FilterStack<T> : IFilter<T, T>
	{
		private readonly List<IFilter<T, T>> filters = new List<IFilter<T, T>>();

		public FilterStack(params IFilter<T, T>[] filters)
		{
			foreach (var f in filters)
				Add(f);
		}

		/// <summary>
		/// Nested stacks are flattened recursively into this list, so ToString lists leaf filters
		/// and changes to a nested stack made after it is added are not seen here.
		/// </summary>
		public void Add(IFilter<T, T> filter)
		{
			if (filter is FilterStack<T>)
			{
				var fs = filter as FilterStack<T>;
				foreach (var f in fs.filters)
				{
					Add(f);
				}
			}
			else
			{
				filters.Add(filter);
			}
		}

		/// <summary>
		/// Each filter gets the previous filter's output. An empty stack returns the input
		/// unchanged.
		/// </summary>
		public T Apply(T input)
		{
			var t = input;
			foreach (var f in filters)
				t = f.Apply(t);
			return t;
		}

		/// <summary>
		/// The philosophy is that a filter should (preferably) perform only one thing.
		/// The implication from this is that the filter stack might contain a lot of filters, which should have proper names and might be 
		/// modified, added and removed during program execution.
		/// Thus, execution of the filter stack should print out the running filters. This method is for such purposes.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var filter in filters)
			{
				if (sb.Length > 0)
					sb.Append(", ");
				sb.Append(filter.ToString());
			}
			return sb.ToString();
		}
	}
}
