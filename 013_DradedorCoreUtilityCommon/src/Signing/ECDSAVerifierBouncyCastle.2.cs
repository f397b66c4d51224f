using System;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.Field;
using Org.BouncyCastle.Math.EC;

namespace Dradedor.Core.Utility.Common.Signing
{
	/// <summary>
	/// Provider for Elliptic Curve Digital Signature Algorithm verification.
	/// </summary>
	internal class ECDSAVerifierBouncyCastle : VerifierBase
	{
		/// <summary>
		/// BouncyCastle's ECDSA verifier.
		/// </summary>
		private readonly ECDsaSigner verifier;

		/// <summary>
		/// Initializes a new instance of the <see cref="ECDSAVerifierBouncyCastle"/> class
		/// using the given public key.
		/// </summary>
		/// <param name="publicKey">The public key to create a verifier with, X coordinate followed by Y coordinate.</param>
		public ECDSAVerifierBouncyCastle(byte[] publicKey)
			: base(BouncyCastleUtilities.EcdsaSignatureSize)
		{
			X9ECParameters curve = NistNamedCurves.GetByName(BouncyCastleUtilities.EcdsaCurveName);
			ECDomainParameters domainParams = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);

			(byte[] xBytes, byte[] yBytes) = publicKey.Split();
			
			// The cast only works for a prime-field curve; any other curve type would throw
			// InvalidCastException here.
			FpCurve c = (FpCurve)curve.Curve;
			// The key is taken as raw X‖Y halves with no point-format prefix byte.
			ECPoint pos = c.CreatePoint(BouncyCastleUtilities.ToBigInt(xBytes), BouncyCastleUtilities.ToBigInt(yBytes));
			ECPublicKeyParameters publicKeyParams = new ECPublicKeyParameters(BouncyCastleUtilities.EcdsaAlgorithmName, pos, domainParams);

			// Verification does not use the k calculator; it is set only because the constructor
			// needs one.
			this.verifier = new ECDsaSigner(new HMacDsaKCalculator(BouncyCastleUtilities.EcdsaDigest()));
			this.verifier.Init(false, publicKeyParams);
		}

		/// <summary>
		/// Attempts to verify the given signature was generated for the given message, using the public key given upon construction.
		/// </summary>
		/// <param name="message">The message to verify the signature as belonging to.</param>
		/// <param name="signature">The signature to verify the validity of.</param>
		/// <exception cref="ArgumentException">The signature did not pass verification;
		/// either it was forged or the message or public key was altered incorrectly.</exception>
		public override void Verify(byte[] message, byte[] signature)
		{
			(byte[] rBytes, byte[] sBytes) = signature.Split();
			// Split halves the signature into r and s, matching the 32-byte r‖s layout
			// CreateSignature produces.
			BigInteger rBigInt = BouncyCastleUtilities.ToBigInt(rBytes);
			BigInteger sBigInt = BouncyCastleUtilities.ToBigInt(sBytes);

			// A false result becomes an exception, so callers take a normal return to mean the
			// signature is valid.
			if (!this.verifier.VerifySignature(message, rBigInt, sBigInt))
			{
				throw new ArgumentException("The message could not be verified using the given signature");
			}
		}
	}
}
