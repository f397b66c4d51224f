/*
 * Creates ECDSA signers from private-key bytes and verifiers from public-key bytes, returning
 * Bouncy Castle based implementations behind the ISigner and IVerifier contracts.
 */
using Dradedor.Core.Utility.Common.KeyManagement;
using Dradedor.Core.Utility.Common.Signing;

namespace Dradedor.Core.Utility.Common.Contracts.Signing
{
    public static class SigningFactory
    {
        public static ISigner CreateEcdsaSigner(byte[] privateKey)
        {
            return new EcdsaSignerBouncyCastle(privateKey);
        }

        public static IVerifier CreateEcdsaVerifier(byte[] publicKey)
        {
            return new EcdsaVerifierBouncyCastle(publicKey);
        }
    }
}
