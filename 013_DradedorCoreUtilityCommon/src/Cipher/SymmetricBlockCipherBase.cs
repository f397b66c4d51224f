/*
 * Base class for the symmetric ciphers that only records the block size given at construction and
 * reports it from BlockSizeBits, leaving Encrypt and Decrypt to subclasses.
 */
using Dradedor.Core.Utility.Common.Contracts.Cipher;

namespace Dradedor.Core.Utility.Common.Cipher
{
    internal abstract class SymmetricBlockCipherBase : ISymmetricBlockCipher
    {
        private readonly int _blockSizeBits;

        protected SymmetricBlockCipherBase(int blockSizeBits)
        {
            _blockSizeBits = blockSizeBits;
        }

        public virtual int BlockSizeBits()
        {
            return _blockSizeBits;
        }

        public abstract byte[] Encrypt(byte[] plainText);

        public abstract byte[] Decrypt(byte[] cipherText);
    }
}
