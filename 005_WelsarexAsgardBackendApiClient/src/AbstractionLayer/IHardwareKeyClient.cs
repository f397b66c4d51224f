/*
 * Fetches a hardware key string for a device, chosen by medical device type and device id.
 */
using Welsarex.Asgard.Backend.Models.Common;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IHardwareKeyClient
    {
        Task<string> GetHardwareKey(MedicalDeviceType medicalDeviceType, string deviceId);
    }
}
