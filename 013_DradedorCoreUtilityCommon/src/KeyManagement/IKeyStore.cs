/*
 * Supplies raw key bytes through GetKey and further bytes through GetIv.
 */
namespace Dradedor.Core.Utility.Common.KeyManagement
{
    public interface IKeyStore
    {
        byte[] GetKey();
        byte[] GetIv();
    }
}
