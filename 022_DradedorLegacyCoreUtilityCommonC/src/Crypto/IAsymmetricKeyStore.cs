namespace Dradedor.Legacy.Core.Utility.Common.Crypto
{
    /// <summary>The public key (X.509 SubjectPublicKeyInfo) that verifies signed data.</summary>
    public interface IAsymmetricKeyStore
    {
        byte[] GetPublicKey();
    }
}
