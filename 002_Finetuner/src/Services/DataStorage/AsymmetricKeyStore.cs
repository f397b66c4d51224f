/*
 * Holds an asymmetric key pair and returns the same array references it was given, without copying
 * or checking them.
 */
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Finetuner.Services.DataStorage
{
    /// <summary>
    /// Simple asymmetric key storage implementation
    /// </summary>
    internal class AsymmetricKeyStore : IAsymmetricKeyStore
    {
        private readonly byte[] publicKey;

        private readonly byte[] privateKey;

        /// <summary>
        /// privateKey defaults to null, so a store built from a public key alone returns null from
        /// GetPrivateKey.
        /// </summary>
        public AsymmetricKeyStore(byte[] publicKey, byte[] privateKey = null)
        {
            this.publicKey = publicKey;
            this.privateKey = privateKey;
        }

        public byte[] GetPrivateKey()
            => privateKey;

        public byte[] GetPublicKey()
            => publicKey;
    }
}
