/*
 * Fetches app version data, version resources and the app manual from the "Apps" endpoints through
 * the shared REST client.
 */
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	internal class HttpAppClient : HttpBaseClient, IAppClient
	{
		public HttpAppClient(IAsyncRestfulClient client) : base(client)
		{
		}

		public async Task<AppVersionData> GetAppVersionData(string appName, string appVersion)
		{
			// Both the name and the version are required and are checked before any request is
			// sent.
			if (string.IsNullOrEmpty(appName))
			{
				throw new ArgumentException($"{nameof(appName)} can't be null or empty");
			}
			if (string.IsNullOrEmpty(appVersion))
			{
				throw new ArgumentException($"{nameof(appVersion)} can't be null or empty");
			}
			string url = $"Apps?appName={appName}&appVersion={appVersion}";
			var appVersionData = await Client.Get<AppVersionData>(url);
			return appVersionData;
		}

        public async Task<IEnumerable<BackendResource>> GetAppVersionResources(long appId, long appVersionId,
			string languageCode, string region, bool includeContent)
		{
			// includeContent is formatted as "True" or "False" in the query string.
			string url = $"Apps/{appId}/AppVersions/{appVersionId}/Resources?languageCode={languageCode}&region={region}&includeContent={includeContent}";
			var resources = await Client.Get<IEnumerable<BackendResource>>(url);
			return resources;
		}

		public async Task<byte[]> GetAppManual(string langCode, string version, string region = "")
		{
			string url =
				$"Apps/Manual?langCode={langCode}&version={version}" + (string.IsNullOrEmpty(region) ? "" : $"&region={region}");
			// The manual is returned as raw response bytes and is not parsed as JSON.
			var data = await Client.GetByteArray(url);
			return data;
		}
	}

}
