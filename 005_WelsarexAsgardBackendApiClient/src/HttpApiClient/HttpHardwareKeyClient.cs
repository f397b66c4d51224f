/*
 * Looks up a hardware key string for a device id and medical device type through the HardwareKeys
 * endpoint.
 */
using System;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	internal class HttpHardwareKeyClient : HttpBaseClient, IHardwareKeyClient
	{
		public HttpHardwareKeyClient(IAsyncRestfulClient client) : base(client)
		{
		}

		public async Task<string> GetHardwareKey(MedicalDeviceType medicalDeviceType, string deviceId)
		{
			if (string.IsNullOrEmpty(deviceId))
			{
				throw new ArgumentException($"DeviceId must not be null or empty");
			}

			// The body is JSON-deserialized as a string, so the server is expected to send a
			// quoted JSON string literal.
			string hardwareKey = await Client.Get<string>($"HardwareKeys?deviceId={deviceId}&deviceType={medicalDeviceType}");
			return hardwareKey;
		}
	}

}
