/*
 * Concrete "PermissionsAccepted" response. All fields and their dictionary handling come from
 * PermissionResponseNotification; this class supplies only the type tag used by
 * NotificationFactory.
 */
using Welsarex.Asgard.Backend.Models.Common;
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class PermissionsAcceptedNotification : PermissionResponseNotification
    {
        public const string TypeValue = "PermissionsAccepted";

        public PermissionsAcceptedNotification(IDictionary<string, string> properties)
            :base(properties)
        {
        }

        public PermissionsAcceptedNotification(long recipientId, long managedUserId, string managedUserName, long requesterId, string requesterName, IEnumerable<PermissionStatus> updatedPermissions, bool persistToDb = true)
            :base(recipientId, managedUserId, managedUserName, requesterId, requesterName, updatedPermissions, persistToDb)
        {
        }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            // The base writes no Type key, so this Add cannot collide, and it is the only thing
            // that makes the dictionary rebuildable.
            properties.Add(TypeKey, TypeValue);

            return properties;
        }

    }
}
