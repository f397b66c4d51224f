/*
 * Base for the area clients: it holds the shared REST client they send requests through and a
 * settable Udid value.
 */
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	internal abstract class HttpBaseClient : IDeviceHeaderClient
	{
		protected IAsyncRestfulClient Client;

		protected HttpBaseClient(IAsyncRestfulClient client)
		{
			Client = client;
		}

		public string Udid { get; set; }
	}
}
