/*
 * Exposes a settable API key and a settable user key for a client.
 */
namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IKeyHeaderClient
    {
        string ApiKey { get; set; }

        string UserKey { get; set; }
    }
}
