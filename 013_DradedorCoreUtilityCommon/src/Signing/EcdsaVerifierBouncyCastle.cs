using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;

namespace Dradedor.Core.Utility.Common.Signing
{
    /// <summary>
    /// The VerifierBouncyCastle class is a class that can be used to verify the validity of ECDSA signatures based
    /// on its public key.
    /// </summary>
    internal class EcdsaVerifierBouncyCastle : VerifierBase
    {
        /// <summary>
        /// The internal algorithm implementation.
        /// </summary>
        private readonly ECDsaSigner verifier;

        /// <summary>
        /// Initializes a new instance of the VerifierBouncyCastle class.
        /// </summary>
        /// <param name="publicKey">The public key to verify signatures with.</param>
        public EcdsaVerifierBouncyCastle(byte[] publicKey)
            : base(BouncyCastleUtilities.EcdsaSignatureSize)
        {
            var curve = NistNamedCurves.GetByName(BouncyCastleUtilities.EcdsaCurveName);
            var domainParameters = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);

            (byte[] x, byte[] y) = ByteUtility.Split(publicKey);

            // The cast relies on P-256 being a prime-field curve, so the point can be built
            // directly from its X and Y coordinates.
            FpCurve fpcurve = (FpCurve)curve.Curve;
            ECPoint q = fpcurve.CreatePoint(BouncyCastleUtilities.ToBigInt(x), BouncyCastleUtilities.ToBigInt(y));

            ECPublicKeyParameters publicKeyParameter = new ECPublicKeyParameters(BouncyCastleUtilities.EcdsaAlgorithmName, q, domainParameters);

            // The k calculator plays no part in verification and is set only to match the signer's
            // setup.
            this.verifier = new ECDsaSigner(new HMacDsaKCalculator(BouncyCastleUtilities.EcdsaDigest()));
            this.verifier.Init(false, publicKeyParameter);
        }

        /// <summary>
        /// Verifies the signature of a message.
        /// </summary>
        /// <param name="message">The message to verify the signature of.</param>
        /// <param name="signature">The signature of the message to verify.</param>
        public override void Verify(byte[] message, byte[] signature)
        {
            (byte[] r, byte[] s) = ByteUtility.Split(signature);

            // The halves are read as unsigned, so padded leading zeros from the signer do not
            // change r or s.
            BigInteger rInt = BouncyCastleUtilities.ToBigInt(r);
            BigInteger sInt = BouncyCastleUtilities.ToBigInt(s);

            // A failed check throws instead of returning false, so the caller learns of a bad
            // signature only through the exception.
            if (!this.verifier.VerifySignature(message, rInt, sInt))
            {
                throw new System.ArgumentException("The message could not be verified using the given signature");
            }
        }
    }
}
