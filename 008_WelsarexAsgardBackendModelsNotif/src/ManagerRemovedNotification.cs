/*
 * Carries the ids of a managed user and of the manager removed from them, and converts to and from
 * the flat string dictionary that NotificationFactory reads back.
 */
using Welsarex.Asgard.Backend.Models.Common;
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class ManagerRemovedNotification : Notification
    {
        public const string ManagedUserIdKey = "ManagedUserId";
        public const string ManagerIdKey = "ManagerId";

        public const string TypeValue = "ManagerRemoved";

        public ManagerRemovedNotification(long recipientId, long managedUserid, long managerId, bool persistToDb)
            : base(recipientId, persistToDb)
        {
            ManagedUserId = managedUserid;
            ManagerId = managerId;
        }

        /// <summary>
        /// Rebuilds the notification from a dictionary. A missing or non-numeric id becomes 0
        /// instead of throwing: for example, "abc" under ManagedUserId gives ManagedUserId 0.
        /// </summary>
        public ManagerRemovedNotification(IDictionary<string,string> properties)
            : base(properties)
        {
            ManagedUserId = GetPropertyAsLong(properties, ManagedUserIdKey);
            ManagerId = GetPropertyAsLong(properties, ManagerIdKey);
        }

        public long ManagedUserId { get; set; }
        public long ManagerId { get; set; }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            // Dictionary.Add throws on a duplicate key, so the type tag is written only once,
            // here, and the base keys must not be reused.
            properties.Add(TypeKey, TypeValue);
            properties.Add(ManagedUserIdKey, ManagedUserId.ToString());
            properties.Add(ManagerIdKey, ManagerId.ToString());

            return properties;
        }
    }


}
