/*
 * Downloads firmware as a raw byte array for a given medical device type.
 */
using Welsarex.Asgard.Backend.Models.Common;
using System;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IFirmwareClient
    {
        Task<Byte[]> GetFirmware(MedicalDeviceType medicalDeviceType);
    }
}
