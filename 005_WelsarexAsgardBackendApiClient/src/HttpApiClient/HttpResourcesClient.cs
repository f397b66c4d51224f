/*
 * Fetches localized backend resources either for a whole app version or for an explicit list of
 * resource ids, in both cases encoding every filter into a Resources query string and issuing one
 * GET through the shared client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	class HttpResourcesClient : HttpBaseClient, IResourcesClient
	{
		public HttpResourcesClient(IAsyncRestfulClient client) : base(client)
		{
		}

		public async Task<IEnumerable<BackendResource>> GetResources(long appVersionId, string languageCode, string region, bool includeContent)
		{
			if (appVersionId <= 0)
			{
				throw new ArgumentException("appVersionId must be > 0");
			}
			// string.Format renders the bool as True or False and a null languageCode or region as
			// an empty value.
			var url = string.Format("Resources?appVersionId={0}&languageCode={1}&region={2}&includeContent={3}",
                        appVersionId, languageCode, region, includeContent);
			var resources = await Client.Get<IEnumerable<BackendResource>>(url);
			return resources;
		}

		public async Task<IEnumerable<BackendResource>> GetResources(IEnumerable<long> resourceIds, string languageCode, string region, bool includeContent)
		{
			if (resourceIds.Count() == 0)
			{
				throw new ArgumentException("resourceIds must contain some elements");
			}
			// Repeats resourceId once per id, each followed by an ampersand, so ids 3 and 7 give
			// "Resources?resourceId=3&resourceId=7&languageCode=..." with the last ampersand
			// joining onto languageCode.
			var resourceIdList = new StringBuilder();
            foreach (var resourceId in resourceIds)
            {
                resourceIdList.Append("resourceId=");
                resourceIdList.Append(resourceId);
                resourceIdList.Append("&");
            }
            var url = string.Format("Resources?{0}languageCode={1}&region={2}&includeContent={3}",
                        resourceIdList.ToString(), languageCode, region, includeContent);
            var resources = await Client.Get<IEnumerable<BackendResource>>(url);
			return resources;
		}
	}
}
