/*
 * Reads notifications, either one by id or all for a user, marks whether a notification was
 * received, and deletes by notification id.
 */
using Welsarex.Asgard.Backend.Models.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface INotificationsClient
    {
        Task<Notification> GetNotification(long id);

        Task<IEnumerable<Notification>> GetNotifications(long userId);

        Task<Notification> UpdateNotificationReceivedStatus(long notificationId, bool receivedStatus);

        Task<bool> DeleteNotifications(long notificationId);
    }
}
