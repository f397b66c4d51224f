namespace Welsarex.Core
{
    using System.Collections;

    /// <summary>
    /// An interface to implement methods for services
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Implements the service string.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>
        /// <c>true</c> if the service is implemented by the class, otherwise false
        /// </returns>
        bool ImplementsService(string serviceName);

        /// <summary>
        /// Finds a set of implemented services.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>IEnumerable&lt;IService&gt;.</returns>
        IEnumerable FindServices(string serviceName);
    }
}
