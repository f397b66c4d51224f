/*
 * Turns an encrypted patient-data byte array into processor patient information, asynchronously.
 */
using Welsarex.Asgard.Backend.Models.DTO.DataDecryption;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IDataDecryptionClient
    {
        Task<ProcessorPatientInformation> DecryptPatientData(byte[] encryptedPatientData);        
    }
}
