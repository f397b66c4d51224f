namespace Welsarex.Core.Data
{
    /// <summary>
    /// An interface for a service that creates data providers.
    /// </summary>
    /// <typeparam name="T">Type of the allowable point types.</typeparam>
    /// <typeparam name="K">Type of the returned data.</typeparam>
    public interface IDataGathererFactory<T, K> where T : System.IEquatable<T>
    {
        /// <summary>Creates a data gatherer service.</summary>
        /// <param name="hintData">hintData which may be used.</param>
        /// <returns><see cref="IDataGatherer{T, K}"/> that represents the generated service.</returns>
        IDataGatherer<T, K> CreateDataGatherer(object hintData);
    }
}
