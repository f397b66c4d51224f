namespace Dradedor.Core.Hardware.Contracts.Connectivity
{
    /// <summary>
    /// Represents a factory for <see cref="IConnection"/> implementations.
    /// </summary>
    internal interface IConnectionFactory
    {
        /// <summary>
        /// Creates a new instance of a <see cref="IConnection"/> implementation.
        /// </summary>
        /// <returns>Connection object.</returns>
        IConnection CreateConnection();
    }
}
