/*
 * Shared base for the accepted, changed and rejected responses. It holds the managed user, the
 * requester and a list of PermissionStatus entries, and writes all of them except the Type tag,
 * which each subclass adds after calling this GetProperties. The status list travels as a Json.NET
 * array under UpdatedPermissions.
 */
using Welsarex.Asgard.Backend.Models.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public abstract class PermissionResponseNotification : Notification
    {
        public const string ManagedUserIdKey = "ManagedUserId";
        public const string ManagedUserNameKey = "ManagedUserName";
        public const string RequesterIdKey = "RequesterId";
        public const string RequesterNameKey = "RequesterName";
        public const string UpdatedPermissionsKey = "UpdatedPermissions";

        /// <summary>
        /// updatedPermissions is kept as the same reference and must be non-null before
        /// GetProperties, which enumerates it with Where.
        /// </summary>
        public PermissionResponseNotification(long recipientId, long managedUserId, string managedUserName, long requesterId, string requesterName, IEnumerable<PermissionStatus> updatedPermissions, bool persistToDb = true)
            :base(recipientId, persistToDb)
        {
            ManagedUserId = managedUserId;
            ManagedUserName = managedUserName;
            RequesterId = requesterId;
            RequesterName = requesterName;
            UpdatedPermissions = updatedPermissions;
        }

        public PermissionResponseNotification(IDictionary<string, string> properties)
            :base(properties)
        {
            ManagedUserId = GetPropertyAsLong(properties, ManagedUserIdKey);
            ManagedUserName = GetPropertyAsString(properties, ManagedUserNameKey);
            RequesterId = GetPropertyAsLong(properties, RequesterIdKey);
            RequesterName = GetPropertyAsString(properties, RequesterNameKey);

            // A missing key, JSON null and a deserialization exception all lead to an empty list,
            // so UpdatedPermissions is never null after this constructor.
            IEnumerable<PermissionStatus> updatedPermissions = null;
            string updatedPermissionsJson;
            if (properties.TryGetValue(UpdatedPermissionsKey, out updatedPermissionsJson))
            {
                try
                {
                    updatedPermissions = JsonConvert.DeserializeObject<IEnumerable<PermissionStatus>>(updatedPermissionsJson);
                }
                catch (Exception)
                {
                    updatedPermissions = new List<PermissionStatus>();
                }
            }

            UpdatedPermissions = updatedPermissions ?? new List<PermissionStatus>();
        }

        public long ManagedUserId { get; set; }
        public string ManagedUserName { get; set; }
        public long RequesterId { get; set; }
        public string RequesterName { get; set; }
        public IEnumerable<PermissionStatus> UpdatedPermissions { get; set; }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            // No Type entry is written here, so a dictionary from this method alone cannot be
            // rebuilt by NotificationFactory until a subclass adds one.
            properties.Add(ManagedUserIdKey, ManagedUserId.ToString());
            properties.Add(ManagedUserNameKey, ManagedUserName);
            properties.Add(RequesterIdKey, RequesterId.ToString());
            properties.Add(RequesterNameKey, RequesterName);

            // Entries are dropped by their PermissionCode, so a list of three statuses with one
            // ViewConnectPermissions entry is written, and read back, as two.
            properties.Add(UpdatedPermissionsKey, JsonConvert.SerializeObject(UpdatedPermissions.Where(x=> x.PermissionCode != PermissionCode.ViewConnectPermissions && x.PermissionCode != PermissionCode.ModifyConnectPermissions)));

            return properties;
        }
    }


}
