/*
 * Downloads firmware as raw bytes for a given medical device type.
 */
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.Common;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	internal class HttpFirmwareClient : HttpBaseClient, IFirmwareClient
	{
		public HttpFirmwareClient(IAsyncRestfulClient client) : base(client)
		{
		}

		public async Task<byte[]> GetFirmware(MedicalDeviceType medicalDeviceType)
		{
			// Interpolating the enum writes its member name into the query string, or its number
			// if the value has no defined member.
			string url = $"Firmware?medicalDeviceType={medicalDeviceType}";
            var data = await Client.GetByteArray(url);
            return data;
		}
	}
}
