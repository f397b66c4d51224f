/*
 * Retrieves the device encryption key set from the DeviceEncryptionKeys endpoint.
 */
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.DTO.DeviceEncryptionKeys;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	class HttpDeviceEncryptionKeyClient : HttpBaseClient, IDeviceEncryptionKeyClient
	{
		public HttpDeviceEncryptionKeyClient(IAsyncRestfulClient client) : base(client)
		{
		}

		/// <inheritdoc />
		public Task<DeviceEncryptionKeySet> GetDeviceEncryptionKeys()
		{
			var url = $"DeviceEncryptionKeys";
			// The task is returned without being awaited here, so any request failure surfaces
			// when the caller awaits it.
			var result = Client.Get<DeviceEncryptionKeySet>(url);
			return result;
		}
	}
}
