/*
 * Wraps encrypted patient data in a DecryptPatientDataRequest, POSTs it to
 * DataDecryption/PatientData, and returns the deserialized ProcessorPatientInformation.
 */
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.DTO.DataDecryption;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	internal class HttpDataDecryptionClient : HttpBaseClient, IDataDecryptionClient
	{
		public HttpDataDecryptionClient(IAsyncRestfulClient client) : base(client)
		{
		}

		public async Task<ProcessorPatientInformation> DecryptPatientData(byte[] encryptedPatientData)
		{
			// Json.NET serializes the byte array as a base64 string in the request body.
			var request = new DecryptPatientDataRequest
			{
				EncryptedPatientData = encryptedPatientData
			};

			var url = $"DataDecryption/PatientData";
			var result =
				await Client.Post<DecryptPatientDataRequest, ProcessorPatientInformation>(url, request);
			return result;
		}
	}
}
