/*
 * Hash or checksum contract: bit size, Compute over a whole array or a slice, and Verify with or
 * without a separate expected hash.
 */
namespace Dradedor.Core.Utility.Common.Contracts.Hash
{
    public interface IHashAlgorithm
    {
        int BitSize();
        byte[] Compute(byte[] input);
        byte[] Compute(byte[] input, int offset, int length);
        bool Verify(byte[] input, byte[] expectedHash);
        bool Verify(byte[] input, int offset, int length, byte[] expectedHash);
        bool Verify(byte[] input);
        bool Verify(byte[] input, int offset, int length);
    }
}
