using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;

namespace Dradedor.Core.Utility.Common.Signing
{
    /// <summary>
    /// The SignerBouncyCastle class is a class that can be used to create ECDSA signatures based 
    /// on its private key.
    /// </summary>
    internal class EcdsaSignerBouncyCastle : SignerBase
    {
        /// <summary>
        /// The internal algorithm implementation.
        /// </summary>
        private readonly ECDsaSigner signer;

        /// <summary>
        /// Initializes a new instance of the SignerBouncyCastle class.
        /// </summary>
        /// <param name="privateKey">The private key to create the ECDSA signatures with.</param>
        public EcdsaSignerBouncyCastle(byte[] privateKey)
            : base(BouncyCastleUtilities.EcdsaSignatureSize)
        {
            var curve = NistNamedCurves.GetByName(BouncyCastleUtilities.EcdsaCurveName);
            var domainParameters = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);

            // The private key bytes are read as an unsigned big-endian scalar, the same layout
            // that CreateKeyPairECDSA produces.
            BigInteger privateKeyInt = BouncyCastleUtilities.ToBigInt(privateKey);

            ECPrivateKeyParameters privateParameters = new ECPrivateKeyParameters(BouncyCastleUtilities.EcdsaAlgorithmName, privateKeyInt, domainParameters);

            // The HMAC k calculator derives each nonce from the key and message, so signing the
            // same message twice gives the same signature.
            this.signer = new ECDsaSigner(new HMacDsaKCalculator(BouncyCastleUtilities.EcdsaDigest()));
            this.signer.Init(true, privateParameters);
        }

        /// <summary>
        /// Creates the signature of a message.
        /// </summary>
        /// <param name="message">The message to create a signature of.</param>
        /// <returns>The signed message as bytes.</returns>
        public override byte[] CreateSignature(byte[] message)
        {
            // The message bytes go directly to ECDsaSigner, which reads them as the value to sign;
            // they are not hashed here.
            var signature = this.signer.GenerateSignature(message);

            // Both r and s are padded to 32 bytes so the output is always 64 bytes and splits into
            // equal halves.
            byte[] r = BouncyCastleUtilities.ToBytes(signature[0], 32);
            byte[] s = BouncyCastleUtilities.ToBytes(signature[1], 32);

            return ByteUtility.Concat(r, s);
        }
    }
}
