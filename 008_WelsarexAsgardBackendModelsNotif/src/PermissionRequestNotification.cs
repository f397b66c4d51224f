/*
 * Describes one user's request for permissions over a managed user, carrying both ids and names
 * plus the requested permission codes. The codes are stored in the dictionary as a JSON array
 * through Json.NET, and the dictionary constructor tolerates a missing or broken array. Two
 * connect-permission codes are filtered out on every write, so they never survive a round trip
 * through NotificationFactory.
 */
using Welsarex.Asgard.Backend.Models.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class PermissionRequestNotification : Notification
    {
        public const string ManagedUserIdKey = "ManagedUserId";
        public const string ManagedUserNameKey = "ManagedUserName";
        public const string RequesterIdKey = "RequesterId";
        public const string RequesterNameKey = "RequesterName";
        public const string RequestedPermissionsKey = "RequestedPermissions";

        public const string TypeValue = "PermissionRequest";

        /// <summary>
        /// persistToDb defaults to true. requestedPermissions is stored as given and must be
        /// non-null by the time GetProperties runs, since Where throws on a null source.
        /// </summary>
        public PermissionRequestNotification(long recipientId, long managedUserId, string managerUserName,
            long requesterId, string requesterName, IEnumerable<PermissionCode> requestedPermissions,
            bool persistToDb = true)
            : base(recipientId, persistToDb)
        {
            ManagedUserId = managedUserId;
            ManagedUserName = managerUserName;
            RequesterId = requesterId;
            RequesterName = requesterName;
            RequestedPermissions = requestedPermissions;
        }

        public PermissionRequestNotification(IDictionary<string, string> properties)
            : base(properties)
        {
            ManagedUserId = GetPropertyAsLong(properties, ManagedUserIdKey);
            ManagedUserName = GetPropertyAsString(properties, ManagedUserNameKey);
            RequesterId = GetPropertyAsLong(properties, RequesterIdKey);
            RequesterName = GetPropertyAsString(properties, RequesterNameKey);

            // Starts as null so that a missing key and JSON text of null both end at the
            // empty-list fallback below.
            IEnumerable<PermissionCode> requestedPermissions = null;
            string requestedPermissionsJson;
            if (properties.TryGetValue(RequestedPermissionsKey, out requestedPermissionsJson))
            {
                try
                {
                    requestedPermissions = JsonConvert.DeserializeObject<IEnumerable<PermissionCode>>(requestedPermissionsJson);
                }
                catch (Exception)
                {
                    requestedPermissions = new List<PermissionCode>();
                }
            }

            RequestedPermissions = requestedPermissions ?? new List<PermissionCode>();
        }

        public long ManagedUserId { get; set; }
        public string ManagedUserName { get; set; }
        public long RequesterId { get; set; }
        public string RequesterName { get; set; }
        public IEnumerable<PermissionCode> RequestedPermissions { get; set; }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            properties.Add(TypeKey, TypeValue);
            properties.Add(ManagedUserIdKey, ManagedUserId.ToString());
            // The names may be null: Dictionary accepts null values, and GetPropertyAsString
            // returns them unchanged on the way back.
            properties.Add(ManagedUserNameKey, ManagedUserName);
            properties.Add(RequesterIdKey, RequesterId.ToString());
            properties.Add(RequesterNameKey, RequesterName);

            // For example, a request for ViewConnectPermissions plus one other code serializes
            // only the other code, so after reconstruction RequestedPermissions has one element.
            properties.Add(RequestedPermissionsKey, JsonConvert.SerializeObject(RequestedPermissions.Where(x=> x != PermissionCode.ViewConnectPermissions && x != PermissionCode.ModifyConnectPermissions)));
            return properties;
        }

    }


}
