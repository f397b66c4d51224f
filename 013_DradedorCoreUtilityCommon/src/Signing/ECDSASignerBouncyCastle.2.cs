using System.Linq;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;

namespace Dradedor.Core.Utility.Common.Signing
{
	/// <summary>
	/// Provider for Elliptic Curve Digital Signature Algorithm signing.
	/// </summary>
	internal class ECDSASignerBouncyCastle : SignerBase
	{
		/// <summary>
		/// BouncyCastle's ECDSA Signer.
		/// </summary>
		private readonly ECDsaSigner signer;

		/// <summary>
		/// Initializes a new instance of the <see cref="ECDSASignerBouncyCastle"/> class
		/// using the given private key.
		/// </summary>
		/// <param name="privateKey">The private key to use.</param>
		public ECDSASignerBouncyCastle(byte[] privateKey)
			: base(BouncyCastleUtilities.EcdsaSignatureSize)
		{
			X9ECParameters curve = NistNamedCurves.GetByName(BouncyCastleUtilities.EcdsaCurveName);
			ECDomainParameters domainParams = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);

			// The scalar is taken straight from the raw private key bytes; no range check against
			// the curve order is done here.
			BigInteger secretBigInt = BouncyCastleUtilities.ToBigInt(privateKey);
			ECPrivateKeyParameters privateKeyParams = new ECPrivateKeyParameters(BouncyCastleUtilities.EcdsaAlgorithmName, secretBigInt, domainParams);

			// HMacDsaKCalculator makes the nonce k deterministic from the key and message, so
			// signing needs no random source and the same input always gives the same signature.
			this.signer = new ECDsaSigner(new HMacDsaKCalculator(BouncyCastleUtilities.EcdsaDigest()));
			this.signer.Init(true, privateKeyParams);
		}

		/// <summary>
		/// Generates the signature for the given message using the key specified upon construction.
		/// </summary>
		/// <param name="message">The message to sign.</param>
		/// <returns>Generated signature.</returns>
		public override byte[] CreateSignature(byte[] message)
		{
			// message goes straight into ECDSA as the value to sign, so callers must pass a digest
			// and not the raw data.
			BigInteger[] signatureBigInt = this.signer.GenerateSignature(message);
			// r and s are padded to 32 bytes each so the r‖s output has a fixed length and the
			// verifier can split it in half.
			byte[] rBytes = BouncyCastleUtilities.ToBytes(signatureBigInt[0], 32);
			byte[] sBytes = BouncyCastleUtilities.ToBytes(signatureBigInt[1], 32);
			return ByteManipulationExtensions.Concat(rBytes, sBytes);
		}
	}
}
