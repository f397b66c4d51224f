/*
 * Maps notification operations onto the backend's Notifications resource, rejecting ids of zero or
 * below before delegating each request to the shared REST client from the base class. Reading,
 * updating and deleting one notification all address the same "Notifications/{id}" path and differ
 * only by HTTP verb, while listing filters by a userId query parameter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	class HttpNotificationsClient : HttpBaseClient, INotificationsClient
	{
		public HttpNotificationsClient(IAsyncRestfulClient client) : base(client)
		{
		}

		public async Task<Notification> GetNotification(long id)
		{
			if (id <= 0)
			{
				throw new ArgumentException("id must be > 0");
			}

			var url = string.Format("Notifications/{0}", id);
			var result = await Client.Get<Notification>(url);
			return result;
		}

		public async Task<IEnumerable<Notification>> GetNotifications(long userId)
		{
			if (userId <= 0)
			{
				throw new ArgumentException("userId must be > 0");
			}

			var url = string.Format("Notifications?userId={0}", userId);
			var result = await Client.Get<IEnumerable<Notification>>(url);
			return result;
		}

		public async Task<Notification> UpdateNotificationReceivedStatus(long notificationId, bool receivedStatus)
		{
			if (notificationId <= 0)
			{
				throw new ArgumentException("notificationId must be > 0");
			}

			var url = string.Format("Notifications/{0}", notificationId);
			// Only the received flag is sent as the PUT body; the server's reply is deserialized
			// as the updated notification.
			var result = await Client.Put<bool, Notification>(url, receivedStatus);
			return result;
		}

		public async Task<bool> DeleteNotifications(long notificationId)
		{
			if (notificationId <= 0)
			{
				throw new ArgumentException("notificationId must be > 0");
			}

			var url = string.Format("Notifications/{0}", notificationId);
			// Deletes the single notification at this path and returns the client's Delete result
			// unchanged.
			var result = await Client.Delete(url);
			return result;
		}
	}
}
