/*
 * Concrete "PermissionsRejected" response. Its constructors pass straight to
 * PermissionResponseNotification, so the connect-permission filtering and the empty-list fallback
 * apply here too.
 */
using Welsarex.Asgard.Backend.Models.Common;
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class PermissionsRejectedNotification : PermissionResponseNotification
    {
        public const string TypeValue = "PermissionsRejected";

        public PermissionsRejectedNotification(IDictionary<string, string> properties)
            : base(properties)
        {
        }

        public PermissionsRejectedNotification(long recipientId, long managedUserId, string managedUserName, long requesterId, string requesterName, IEnumerable<PermissionStatus> updatedPermissions, bool persistToDb = true)
            :base(recipientId, managedUserId, managedUserName, requesterId, requesterName, updatedPermissions, persistToDb)
        {
        }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            // This tag is the only entry that lets NotificationFactory build a rejected
            // notification rather than an accepted or changed one from the same fields.
            properties.Add(TypeKey, TypeValue);

            return properties;
        }

    }


}
