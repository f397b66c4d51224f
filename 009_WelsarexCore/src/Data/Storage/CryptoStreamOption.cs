namespace Welsarex.Core.Data.Storage
{
    /// <summary>
    /// Enumeration that represents the direction of data flow on a stream.
    /// </summary>
    public enum CryptoStreamOption
    {
        /// <summary>
        /// Indicates a read stream.
        /// </summary>
        Read,

        /// <summary>
        /// Indicates a write stream.
        /// </summary>
        Write
    }
}
