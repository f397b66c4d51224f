/*
 * Looks up a device by numeric id or by Udid string, updates a device, and deletes one by a long
 * id.
 */
using Welsarex.Asgard.Backend.Models.DTO;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IDeviceClient
    {
        Task<Device> GetDevice(long deviceid);

        Task<Device> GetDevice(string udid);

        Task<Device> UpdateDevice(Device device);

        Task<bool> DeleteDevice(long medicalDeviceId);
    }
}
