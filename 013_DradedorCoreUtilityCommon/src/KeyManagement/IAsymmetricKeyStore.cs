/*
 * Supplies raw private-key and public-key bytes.
 */
namespace Dradedor.Core.Utility.Common.KeyManagement
{
    public interface IAsymmetricKeyStore
    {
        byte[] GetPrivateKey();
        byte[] GetPublicKey();
    }
}
