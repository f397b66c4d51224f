namespace Dradedor.Legacy.Core.Utility.Common.Crypto
{
    /// <summary>Symmetric key and initialisation vector, as Aes takes them.</summary>
    public interface IKeyStore
    {
        byte[] GetKey();
        byte[] GetIv();
    }
}
