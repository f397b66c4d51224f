namespace Welsarex.Core.Cryptography
{
    using System.IO;
    using System.Text;

    using Welsarex.Core.Services;

    /// <summary>
    /// Class that provides methods to encrypt and decrypt text. This is simply
    /// obfuscation and not true cryptography and will not withstand attacks by
    /// a determined, expert cryptanalyst.
    /// </summary>
    public class SimpleEncrypter
    {
        private static readonly byte[] defaultKey = new byte[32];
        private static readonly byte[] defaultInitialisationVector = new byte[16];

        private readonly byte[] key;
        private readonly byte[] initialisationVector;
        private ICryptoStreamProvider cryptoStreamProvider;

        /// <summary>Initialises a new instance of the <see cref="SimpleEncrypter" /> class.</summary>
        /// <param name="key">The key.</param>
        /// <param name="initialisationVector">The initialisation vector.</param>
        /// <param name="cryptoStreamProvider">The crypto stream provider.</param>
        public SimpleEncrypter(byte[] key = null, byte[] initialisationVector = null, ICryptoStreamProvider cryptoStreamProvider = null)
        {
            // The provider is resolved once from the service locator when none is passed, so
            // decryption must use a provider that pairs with the one used to encrypt.
            this.cryptoStreamProvider = cryptoStreamProvider ?? ServiceLocator.GetService<ICryptoStreamProvider>();

            // Instances built without a key or vector share the same static arrays, so their
            // output can be decrypted by each other.
            this.key = key ?? defaultKey;
            this.initialisationVector = initialisationVector ?? defaultInitialisationVector;
        }

        /// <summary>Encrypts the specified plain text.</summary>
        /// <param name="plainText">The plain text.</param>
        /// <returns>Encrypted text</returns>
        public string Encrypt(string plainText)
        {
            string result = string.Empty;

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Stream stream = this.cryptoStreamProvider.GetWriteStream(ms, this.key, this.initialisationVector))
                    {
                        // UTF-8 here must match the reader in Decrypt, or non-ASCII text will not
                        // survive the round trip.
                        using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
                        {
                            // A null string writes no characters, so it encrypts the same as an
                            // empty string.
                            sw.Write(plainText);
                        }
                    }

                    // ToArray runs only after the writer and crypto stream are disposed, so their
                    // final flushed bytes are included; reading inside the inner using could drop
                    // the trailing block.
                    result = System.Convert.ToBase64String(ms.ToArray());
                }
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>Decrypts the specified encrypted text.</summary>
        /// <param name="encryptedText">The encrypted text.</param>
        /// <returns>Decrypted text</returns>
        public string Decrypt(string encryptedText)
        {
            string result = string.Empty;

            try

            {
                // A null or non-Base64 input throws here, before the provider is ever asked for a
                // stream.
                using (MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(encryptedText)))
                {
                    using (Stream stream = this.cryptoStreamProvider.GetReadStream(ms, this.key, this.initialisationVector))
                    {
                        using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                        {
                            result = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return result;

        }
    }


}
