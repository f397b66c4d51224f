/*
 * Covers a user's per-application configuration and its device installations, which the backend
 * exposes as UserApps and a nested DeviceConfigurations collection. Each method validates its ids
 * or inputs locally, builds the matching relative URL and hands it to the shared REST client
 * inherited from the base class. An installation can be looked up by device UDID as a query
 * parameter or by numeric device id as a path segment, and updates are sent as PUT bodies with the
 * server's reply returned.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	class HttpUserAppClient : HttpBaseClient, IUserAppClient
	{
		public HttpUserAppClient(IAsyncRestfulClient client) : base(client)
		{
		}

        public async Task<UserApplicationConfiguration> GetUserApp(long userId, long appId)
        {
            if (userId <= 0)
            {
                throw new ArgumentException("userId must be > 0");
            }
            if (appId <= 0)
            {
                throw new ArgumentException("appId must be > 0");
            }

            // The configuration is addressed by the pair of user and app ids in the query, e.g.
            // userId 5 and appId 9 give "UserApps?userId=5&appId=9".
            var url = string.Format("UserApps?userId={0}&appId={1}", userId, appId);

            var userApp = await Client.Get<UserApplicationConfiguration>(url);
            return userApp;
        }

        public async Task<Installation> GetInstallation(long userAppId, string deviceUdid)
		{
			if (userAppId <= 0)
			{
				throw new ArgumentException("userAppId must be > 0");
			}

			if (string.IsNullOrEmpty(deviceUdid))
			{
				throw new ArgumentException("deviceUdid must be not null or empty");
			}

			var url = string.Format("UserApps/{0}/DeviceConfigurations?udid={1}",
				userAppId, deviceUdid);

			var installation = await Client.Get<Installation>(url);
			return installation;
		}

		public async Task<Installation> GetInstallation(long userAppId, long deviceId)
		{
			if (userAppId <= 0)
			{
				throw new ArgumentException("userAppId must be > 0");
			}

			if (deviceId <= 0)
			{
				throw new ArgumentException("deviceId must be > 0");
			}

			var url = string.Format("UserApps/{0}/DeviceConfigurations/{1}",
				userAppId, deviceId);

			var installation = await Client.Get<Installation>(url);
			return installation;
		}

		public async Task<IEnumerable<Installation>> GetInstallations(long userAppId)
		{
			if (userAppId <= 0)
			{
				throw new ArgumentException("userAppId must be > 0");
			}

			var url = string.Format("UserApps/{0}/DeviceConfigurations", userAppId);

			var installations = await Client.Get<IEnumerable<Installation>>(url);
			return installations;
		}

		public async Task<UserApplicationConfiguration> UpdateUserAppConfig(UserApplicationConfiguration userApp)
		{
			if (userApp == null)
			{
                throw new ArgumentNullException("userApp must not be null");
			}

            // An update must carry a non-empty Configuration string; the Id is put into the path
            // as it stands.
            if (string.IsNullOrEmpty(userApp.Configuration))
            {
                throw new ArgumentException("Configuration must be not null or empty");
            }

            var url = string.Format("UserApps/{0}", userApp.Id);
            var returnedUserApp = await Client.Put<UserApplicationConfiguration>(url, userApp);
            return returnedUserApp;
        }

		public async Task<Installation> UpdateInstallation(Installation installation)
		{
			if (installation == null)
			{
                throw new ArgumentNullException("installation must not be null");
			}

            // The PUT targets the owning user app's DeviceConfigurations collection, keyed by
            // installation.UserAppId, and not a per-device path.
            var url = string.Format("UserApps/{0}/DeviceConfigurations", installation.UserAppId);

			var result = await Client.Put<Installation>(url, installation);
			return result;
		}
	}
}
