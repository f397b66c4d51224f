/*
 * Holds an AES key and initialization vector and returns the same array references it was given,
 * so later changes to those arrays change what callers read.
 */
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Finetuner.Services.DataStorage
{
    /// <summary>
    /// Simple key storage implementation
    /// </summary>
    internal class KeyStore : IKeyStore
    {
        private readonly byte[] aesKey;

        private readonly byte[] aesIv;

        public KeyStore(byte[] aesKey, byte[] aesIv)
        {
            this.aesKey = aesKey;
            this.aesIv = aesIv;
        }

        public byte[] GetKey()
            => aesKey;

        public byte[] GetIv()
            => aesIv;
    }
}
