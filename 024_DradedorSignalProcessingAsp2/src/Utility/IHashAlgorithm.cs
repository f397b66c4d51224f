/*
 * The hash contract ChecksumField relies on. It computes a hash over a whole array or an
 * offset/length span, reports its size in bits, and verifies against an expected or embedded hash.
 */
namespace Dradedor.SignalProcessing.Asp2.Utility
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
