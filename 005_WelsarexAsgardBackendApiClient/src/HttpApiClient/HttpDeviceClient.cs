/*
 * Reads, updates and deletes devices through the "Devices" endpoints, checking arguments locally
 * before any request is sent.
 */
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.DTO;
using System;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	internal class HttpDeviceClient : HttpBaseClient, IDeviceClient
	{
		public HttpDeviceClient(IAsyncRestfulClient client) : base(client)
		{
		}

		public async Task<Device> GetDevice(long deviceId)
		{
			// Zero and negative ids are rejected with ArgumentException before any network call.
			if (deviceId <= 0)
			{
				throw new ArgumentException($"{nameof(deviceId)} must be > 0");
			}

			string url = $"Devices/{deviceId}";
			var device = await Client.Get<Device>(url);
			return device;
		}

		public async Task<Device> GetDevice(string udid)
		{
			if (string.IsNullOrEmpty(udid))
			{
				throw new ArgumentException($"{nameof(udid)} must be not null or empty");
			}

			string url = $"Devices?udid={udid}";
			var device = await Client.Get<Device>(url);
			return device;
		}

		public async Task<Device> UpdateDevice(Device device)
		{
			if (device == null)
			{
				throw new ArgumentNullException(nameof(device));
			}
			
			// Overload inference picks Put<Device>, so both the body and the reply are a Device;
			// the URL is built from device.Id.
			var returnedDevice = await Client.Put($"Devices/{device.Id}" , device);
			return returnedDevice;
		}


		public async Task<bool> DeleteDevice(long deviceId)
		{
			if (deviceId <= 0)
			{
				throw new ArgumentException($"{nameof(deviceId)} must be > 0");
			}

			string url = $"Devices/{deviceId}";
			// Returns the boolean from the server's response body; a non-success status throws
			// HttpResponseException instead.
			var result = await Client.Delete(url);
			return result;
		}
	}

}
