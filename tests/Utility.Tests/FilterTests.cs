using System;
using System.Collections.Generic;
using Dradedor.Core.Utility.Filters.Contracts;
using Xunit;

public class FilterTests
{
    private class Lambda<T, U> : IFilter<T, U>
    {
        private readonly Func<T, U> f;
        public Lambda(Func<T, U> f) { this.f = f; }
        public U Apply(T input) => f(input);
    }

    private class Sum : IAggregator<int, string, string>
    {
        public string Aggregate(int first, string second) => first + second;
    }

    private static IFilter<int, int> F(Func<int, int> f) => new Lambda<int, int>(f);

    [Fact]
    public void CombinedFiltersRouteAndChainTheInput()
    {
        var doubled = F(x => x * 2);
        var negated = F(x => -x);
        // The filters run in the given order: (3 * 2) + 1 = 7, not (3 + 1) * 2 = 8.
        var chain = FilterCombinationFactory<int, int>.Concatenate(doubled, F(x => x + 1));
        Assert.Equal(7, chain.Apply(3));

        // 5 passes the predicate and is doubled to 10. -5 fails it and is negated to 5.
        var conditional = FilterCombinationFactory<int, int>.Conditional(x => x > 0, doubled, negated);
        Assert.Equal(10, conditional.Apply(5));
        Assert.Equal(5, conditional.Apply(-5));

        // A key missing from the dictionary falls back to the default filter, so 2 is negated to
        // -2.
        var byKey = FilterCombinationFactory<int, int>.Switch(new Dictionary<int, IFilter<int, int>> { { 1, doubled } }, negated);
        Assert.Equal(2, byKey.Apply(1));
        Assert.Equal(-2, byKey.Apply(2));

        var byPredicate = FilterCombinationFactory<int, int>.Switch(new Dictionary<Func<int, bool>, IFilter<int, int>> { { x => x % 2 == 0, doubled } }, negated);
        Assert.Equal(8, byPredicate.Apply(4));
        Assert.Equal(-3, byPredicate.Apply(3));
    }

    [Fact]
    public void ParallelFiltersAggregateOrTakeTheFirst()
    {
        var aggregate = FilterCombinationFactory<int, string>.ParallelAggregate(F(x => x + 1), new Lambda<int, string>(x => "/" + x), new Sum());
        // Both filters get the input 2, and the aggregator joins 3 and "/2" into "3/2".
        Assert.Equal("3/2", aggregate.Apply(2));

        var first = FilterCombinationFactory<int, int>.ParallelFirst(new[] { F(x => x * 3) });
        Assert.Equal(9, first.Apply(3));
        // An empty filter list fails with ArgumentException or a subtype.
        Assert.ThrowsAny<ArgumentException>(() => FilterCombinationFactory<int, int>.ParallelFirst(new IFilter<int, int>[0]).Apply(1));

        var failing = FilterCombinationFactory<int, string>.ParallelAggregate(F(x => throw new InvalidOperationException()), new Lambda<int, string>(x => ""), new Sum());
        // An exception in either branch comes out wrapped in AggregateException, not as its own
        // type.
        Assert.Throws<AggregateException>(() => failing.Apply(1));
    }
}
