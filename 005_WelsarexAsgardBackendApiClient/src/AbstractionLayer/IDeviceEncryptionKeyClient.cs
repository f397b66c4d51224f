/*
 * Fetches the set of device encryption keys; the call takes no arguments.
 */
using Welsarex.Asgard.Backend.Models.DTO.DeviceEncryptionKeys;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IDeviceEncryptionKeyClient
    {
        Task<DeviceEncryptionKeySet> GetDeviceEncryptionKeys();
    }
}
