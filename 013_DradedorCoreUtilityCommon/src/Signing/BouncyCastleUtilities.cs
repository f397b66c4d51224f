using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;

namespace Dradedor.Core.Utility.Common.Signing
{
    /// <summary>
    /// This class contains small helper methods for using bouncy castle.
    /// </summary>
    internal static class BouncyCastleUtilities
    {
        public static readonly string EcdsaCurveName = "P-256";
        public static readonly string EcdsaAlgorithmName = "ECDSA";

        /// <summary>
        /// Signatures are raw r and s concatenated, 32 bytes each for P-256, rather than a DER
        /// encoding.
        /// </summary>
        public static readonly int EcdsaSignatureSize = 64;

        /// <summary>
        /// Returns a new digest to use for ECDSA.
        /// </summary>
        /// <returns>A new digest instance.</returns>
        public static IDigest EcdsaDigest() => new Sha512Digest();

        /// <summary>
        /// Creates an ECDSA key pair. The resulting tuple is (publicKey, privateKey)
        /// </summary>
        /// <returns>An ECDSA key pair.</returns>
        public static (byte[], byte[]) CreateKeyPairECDSA()
        {
            X9ECParameters curveParameters = NistNamedCurves.GetByName(EcdsaCurveName);
            ECDomainParameters domainParameters = new ECDomainParameters(curveParameters.Curve, curveParameters.G, curveParameters.N, curveParameters.H);
            SecureRandom secureRandom = new SecureRandom();

            ECKeyGenerationParameters keyGenerationParameters = new ECKeyGenerationParameters(domainParameters, secureRandom);
            ECKeyPairGenerator keyPairGenerator = new ECKeyPairGenerator(EcdsaAlgorithmName);

            keyPairGenerator.Init(keyGenerationParameters);

            AsymmetricCipherKeyPair keyPair = keyPairGenerator.GenerateKeyPair();

            ECPrivateKeyParameters privateKeyParameter = (ECPrivateKeyParameters)keyPair.Private;
            ECPublicKeyParameters publicKeyParameter = (ECPublicKeyParameters)keyPair.Public;

            // D is padded with leading zeros to 32 bytes, so small scalars still give a
            // fixed-length private key.
            byte[] privateKey = ToBytes(privateKeyParameter.D, 32);
            byte[] x = publicKeyParameter.Q.XCoord.GetEncoded();
            byte[] y = publicKeyParameter.Q.YCoord.GetEncoded();
            // The public key is the raw 64-byte X followed by Y, with no point-compression prefix;
            // the verifier splits it back into two halves.
            byte[] publicKey = ByteUtility.Concat(x, y);

            return (publicKey, privateKey);
        }

        /// <summary>
        /// Converts an array of bytes to BigInt.
        /// </summary>
        /// <param name="bytes">The bytes to convert.</param>
        /// <returns>The bouncy castle valid big integer.</returns>
        public static BigInteger ToBigInt(byte[] bytes)
        {
            // Sign 1 forces an unsigned big-endian reading, so a leading byte of 0x80 or above
            // never becomes negative.
            return new BigInteger(1, bytes);
        }

        /// <summary>
        /// Converts a big integer into a byte array. It is expected that the big integer fits into count bytes.
        /// </summary>
        /// <remarks>
        /// The method will throw exception if the big integer cannot fit into the required number of bytes.
        /// </remarks>
        /// <param name="i">The BigInteger to convert.</param>
        /// <param name="count">The requested size of the resulting array.</param>
        /// <returns>An array of bytes with exactly count bytes.</returns>
        /// <exception cref="ArgumentException">If integer value does not fit into count bytes.</exception>
        public static byte[] ToBytes(BigInteger i, int count)
        {
            // The unsigned form drops the extra sign byte that a signed encoding would add for
            // values with the top bit set.
            var bytes = i.ToByteArrayUnsigned();

            if (bytes.Length == count)
            {
                // The bytes have the correct size, return it.
                return bytes;
            }

            if (bytes.Length < count)
            {
                // The bytes do not have the correct size, copy into the back part of an array.
                byte[] adjusted = new byte[count];

                // Left padding keeps the big-endian value unchanged: a 31-byte value lands at
                // index 1 of a 32-byte array.
                int startIndex = count - bytes.Length;
                System.Buffer.BlockCopy(bytes, 0, adjusted, startIndex, bytes.Length);

                return adjusted;
            }

            // The bytes do not fit into the required number of bytes.
            throw new System.ArgumentException($"Integer value {i} does not fit into {count} bytes");
        }
    }
}
