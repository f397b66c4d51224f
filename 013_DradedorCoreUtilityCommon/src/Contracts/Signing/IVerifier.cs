/*
 * Contract for checking signatures, either given separately or attached to the message.
 */
namespace Dradedor.Core.Utility.Common.Contracts.Signing
{
    public interface IVerifier
    {
        int SignatureSizeBytes();
        void Verify(byte[] message, byte[] signature);
        byte[] VerifyAndRemoveSignature(byte[] messageWithSignature);
    }
}
