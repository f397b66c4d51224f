namespace Dradedor.Core.Hardware.Contracts.Connectivity
{
    /// <summary>
    /// Represents a connection used to exchange data with an external device.
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Writes block of bytes to the connection.
        /// </summary>
        /// <param name="bytes">Bytes to send.</param>
        void Write(byte[] bytes);

        /// <summary>
        /// Reads block of bytes from the connection.
        /// </summary>
        /// <returns>Bytes read.</returns>
        byte[] Read();
    }
}
