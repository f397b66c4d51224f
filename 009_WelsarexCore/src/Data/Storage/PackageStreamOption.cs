namespace Welsarex.Core.Data.Storage
{
    /// <summary>
    /// Enumeration that represents the type of stream to receive.
    /// </summary>
    public enum PackageStreamOption
    {
        /// <summary>
        /// Indicates a compressed stream.
        /// </summary>
        Compress,

        /// <summary>
        /// Indicates a decompressed stream.
        /// </summary>
        Decompress
    }
}
