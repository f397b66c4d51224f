/*
 * Operations on medical device records: create, read by numeric id or by serial number, update one
 * or a batch, delete, and set or read the active picture, which is passed as a string.
 */
using Welsarex.Asgard.Backend.Models.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IMedicalDeviceClient
    {
        Task<MedicalDevice> CreateMedicalDevice(MedicalDevice medicalDevice);

        Task<MedicalDevice> GetMedicalDevice(long id);

        Task<MedicalDevice> GetMedicalDevice(string serialNumber);

        Task<MedicalDevice> UpdateMedicalDevice(MedicalDevice medicalDevice);

        Task<IEnumerable<MedicalDevice>> UpdateMedicalDevices(IEnumerable<MedicalDevice> medicalDevices);

        Task<bool> DeleteMedicalDevice(long medicalDeviceId);

        Task<long> SetActivePicture(long medicalDeviceId, String image);

        Task<String> GetActivePicture(long medicalDeviceId);
    }
}
