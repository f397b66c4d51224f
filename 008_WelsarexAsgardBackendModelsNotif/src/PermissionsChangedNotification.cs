/*
 * Concrete "PermissionsChanged" response with no fields of its own; it differs from the accepted
 * and rejected variants only in the type tag it writes.
 */
using Welsarex.Asgard.Backend.Models.Common;
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class PermissionsChangedNotification : PermissionResponseNotification
    {
        public const string TypeValue = "PermissionsChanged";

        public PermissionsChangedNotification(IDictionary<string, string> properties)
            :base(properties)
        {
        }

        public PermissionsChangedNotification(long recipientId, long managedUserId, string managedUserName, long requesterId, string requesterName, IEnumerable<PermissionStatus> updatedPermissions, bool persistToDb = true)
            :base(recipientId, managedUserId, managedUserName, requesterId, requesterName, updatedPermissions, persistToDb)
        {
        }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            // Added after the base call so the tag joins the inherited keys; the base adds no Type
            // entry, so this Add does not throw.
            properties.Add(TypeKey, TypeValue);

            return properties;
        }


    }


}
