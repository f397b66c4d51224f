/*
 * Mirrors the device-added notification but carries its own "MedicalDeviceRemoved" tag. Both use
 * the same UserId and DeviceId key names, so only the Type entry tells them apart when
 * NotificationFactory rebuilds one.
 */
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class MedicalDeviceRemovedNotification : Notification
    {
        public const string UserIdKey = "UserId";
        public const string DeviceIdKey = "DeviceId";

        public const string TypeValue = "MedicalDeviceRemoved";


        public MedicalDeviceRemovedNotification(long recipientId, long userId, long deviceId, bool persistToDb)
            : base(recipientId, persistToDb)
        {
            UserId = userId;
            DeviceId = deviceId;
        }

        /// <summary>
        /// A missing or malformed UserId or DeviceId entry yields 0 rather than an exception.
        /// </summary>
        public MedicalDeviceRemovedNotification(IDictionary<string, string> properties)
            : base(properties)
        {
            UserId = GetPropertyAsLong(properties, UserIdKey);
            DeviceId = GetPropertyAsLong(properties, DeviceIdKey);
        }


        public long DeviceId { get; set; }
        public long UserId { get; set; }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            // Without this line the dictionary would have no Type entry, and NotificationFactory
            // would reject it with an ArgumentException.
            properties.Add(TypeKey, TypeValue);
            properties.Add(UserIdKey, UserId.ToString());
            properties.Add(DeviceIdKey, DeviceId.ToString());

            return properties;
        }

    }
}
