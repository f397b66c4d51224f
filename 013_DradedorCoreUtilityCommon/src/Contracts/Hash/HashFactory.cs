/*
 * Static factory for IHashAlgorithm. The parameterless CRC methods supply fixed defaults to the
 * CRC classes, and the parameterised overloads pass the caller's values straight through. XOR8
 * wraps a checksum with an optional starting value, and the MD5 and SHA methods hand
 * BouncyCastleHash a factory for the matching digest.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;

namespace Dradedor.Core.Utility.Common.Contracts.Hash
{
    // Inside the namespace so Crc4/Crc8/Crc16Ccitt bind to the Hash algorithms, not the top-level HashAlgorithm ones.
    using Dradedor.Core.Utility.Common.Hash;

    public static class HashFactory
    {
        public static IHashAlgorithm CRC4()
        {
            // Every method here returns a new object per call, so callers never share an instance.
            return new Crc4(3, 5, true);
        }

        /// <summary>
        /// Same class as CRC4(), with the caller choosing the values the default hard-codes.
        /// </summary>
        public static IHashAlgorithm CRC4(byte polynomial, int initialCrc, bool reverseBits)
        {
            return new Crc4(polynomial, initialCrc, reverseBits);
        }

        public static IHashAlgorithm CRC8()
        {
            return new Crc8(7, 0, true);
        }

        public static IHashAlgorithm CRC8(byte polynomial, byte initialCrc, bool appendZeroToInput)
        {
            return new Crc8(polynomial, initialCrc, appendZeroToInput);
        }

        public static IHashAlgorithm CRC16()
        {
            // The defaults differ from the overload's flags: xorFirstTwoBytesIntoCrc is false and
            // appendZeroToInput is true.
            return new Crc16Ccitt(4129, 0xE0E4, false, true);
        }

        public static IHashAlgorithm CRC16(int polynomial, int initialCrc, bool xorFirstTwoBytesIntoCrc, bool appendZeroToInput)
        {
            return new Crc16Ccitt(polynomial, initialCrc, xorFirstTwoBytesIntoCrc, appendZeroToInput);
        }

        /// <summary>
        /// initialCrc is 0 when the argument is omitted.
        /// </summary>
        public static IHashAlgorithm XOR8(byte initialCrc = 0)
        {
            return new XorChecksum(initialCrc);
        }

        public static IHashAlgorithm MD5()
        {
            // Passed as a factory rather than a digest instance; when it is invoked depends on
            // BouncyCastleHash.
            return new BouncyCastleHash(() => new MD5Digest());
        }

        public static IHashAlgorithm SHA1()
        {
            return new BouncyCastleHash(() => new Sha1Digest());
        }

        public static IHashAlgorithm SHA256()
        {
            return new BouncyCastleHash(() => new Sha256Digest());
        }

        public static IHashAlgorithm SHA384()
        {
            return new BouncyCastleHash(() => new Sha384Digest());
        }

        public static IHashAlgorithm SHA512()
        {
            return new BouncyCastleHash(() => new Sha512Digest());
        }
    }
}
