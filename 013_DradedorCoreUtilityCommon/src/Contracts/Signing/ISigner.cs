/*
 * Contract for producing signatures and attaching them to messages.
 */
namespace Dradedor.Core.Utility.Common.Contracts.Signing
{
    public interface ISigner
    {
        int SignatureSizeBytes();
        byte[] CreateSignature(byte[] message);
        byte[] AppendSignature(byte[] message);
    }
}
