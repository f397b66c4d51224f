namespace Welsarex.Core.Cryptography
{
    using System.IO;

    /// <summary>
    /// An interface for classes that wish to provide a cryptographic stream
    /// provider service.
    /// </summary>
    public interface ICryptoStreamProvider
    {
        /// <summary>Get an input stream.</summary>
        /// <param name="ms">The MS.</param>
        /// <param name="key">The key.</param>
        /// <param name="initialisationVector">The initialisation vector.</param>
        /// <returns>Stream.</returns>
        /// <remarks>The plain text stream will be read from the stream returned.</remarks>
        Stream GetReadStream(MemoryStream ms, byte[] key, byte[] initialisationVector);

        /// <summary>Gets a stream from which to a plaintext input stream can be encrypted
        /// to the base stream.</summary>
        /// <param name="ms">The output stream.</param>
        /// <param name="key">The cryptographic key. May not be null.</param>
        /// <param name="initialisationVector">The initialisation vector. May not be null.</param>
        /// <returns>System.IO.Stream.</returns>
        /// <remarks>The plain text ouput will be written to the stream returned.</remarks>
        Stream GetWriteStream(MemoryStream ms, byte[] key, byte[] initialisationVector);
    }
}
