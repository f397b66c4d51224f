/*
 * Supplies an IClient, which gives access to every sub-client.
 */
namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IClientFactory
    {
        IClient GetClient();
    }
}
