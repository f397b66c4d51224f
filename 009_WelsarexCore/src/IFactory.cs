namespace Welsarex.Core
{
    /// <summary>
    /// An interface that defines the methods required to implement
    /// a Factory service.
    /// </summary>
    public interface IFactory : IService
    {
        /// <summary>Creates an object of a specified type.</summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The specified object.</returns>
        object Create(object parameters);

        /// <summary>Determines whether this factory supports the specified parameter set.</summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        ///     <c>true</c> if the factory supports the specified parameters; otherwise, <c>false</c>.
        /// </returns>
        bool IsSupported(object parameters);
    }
}
