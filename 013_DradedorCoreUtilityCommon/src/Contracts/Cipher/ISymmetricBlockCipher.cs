/*
 * Contract for whole-array symmetric encryption and decryption with a reported block size.
 */
namespace Dradedor.Core.Utility.Common.Contracts.Cipher
{
    public interface ISymmetricBlockCipher
    {
        byte[] Encrypt(byte[] plainText);
        byte[] Decrypt(byte[] cipherText);
        int BlockSizeBits();
    }
}
