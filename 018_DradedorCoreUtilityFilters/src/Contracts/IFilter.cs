/*
 * Transforms one input of type T into a result of type U.
 */
namespace Dradedor.Core.Utility.Filters.Contracts
{
    public interface IFilter<T, U>
    {
        U Apply(T input);
    }
}
