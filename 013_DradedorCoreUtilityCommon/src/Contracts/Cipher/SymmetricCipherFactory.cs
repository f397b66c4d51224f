/*
 * Public entry point that builds ISymmetricBlockCipher instances backed by Bouncy Castle engines.
 * Each method passes an engine factory, plus the caller's block size, key, IV, mode and padding,
 * straight through.
 */
using Dradedor.Core.Utility.Common.Cipher;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;

namespace Dradedor.Core.Utility.Common.Contracts.Cipher
{
    public static class SymmetricCipherFactory
    {
        public static ISymmetricBlockCipher AES(int blockSizeBits, byte[] key, byte[] initialisationVector, BlockCipherMode mode, BlockPaddingMode padding)
        {
            // The lambda is stored and called on each Encrypt or Decrypt, creating a new engine
            // every time.
            return new BouncyCastleSymmetricBlockCipher(() => new AesEngine(), blockSizeBits, key, initialisationVector, mode, padding);
        }

        public static ISymmetricBlockCipher DES(int blockSizeBits, byte[] key, byte[] initialisationVector, BlockCipherMode mode, BlockPaddingMode padding)
        {
            return new BouncyCastleSymmetricBlockCipher(() => new DesEngine(), blockSizeBits, key, initialisationVector, mode, padding);
        }

        public static ISymmetricBlockCipher Rijndael(int blockSizeBits, byte[] key, byte[] initialisationVector, BlockCipherMode mode, BlockPaddingMode padding)
        {
            // Only Rijndael uses blockSizeBits to size the engine; the other methods pass it just
            // so BlockSizeBits() can report it.
            return new BouncyCastleSymmetricBlockCipher(() => new RijndaelEngine(blockSizeBits), blockSizeBits, key, initialisationVector, mode, padding);
        }

        public static ISymmetricBlockCipher TripleDES(int blockSizeBits, byte[] key, byte[] initialisationVector, BlockCipherMode mode, BlockPaddingMode padding)
        {
            return new BouncyCastleSymmetricBlockCipher(() => new DesEdeEngine(), blockSizeBits, key, initialisationVector, mode, padding);
        }
    }
}
