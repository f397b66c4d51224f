/*
 * Merges two results of possibly different types into one value.
 */
namespace Dradedor.Core.Utility.Filters.Contracts
{
    public interface IAggregator<U1, U2, U>
    {
        U Aggregate(U1 first, U2 second);
    }
}
