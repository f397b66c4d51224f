/*
 * Exposes a settable device Udid string for a client.
 */
namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IDeviceHeaderClient
    {
        string Udid { get; set; }
    }
}
