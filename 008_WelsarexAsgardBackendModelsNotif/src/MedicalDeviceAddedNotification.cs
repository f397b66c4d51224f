/*
 * Records a device id and a user id for a recipient, and converts to and from the string
 * dictionary; NotificationFactory switches on the "MedicalDeviceAdded" tag to call the dictionary
 * constructor.
 */
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class MedicalDeviceAddedNotification : Notification
    {
        public const string UserIdKey = "UserId";
        public const string DeviceIdKey = "DeviceId";

        public const string TypeValue = "MedicalDeviceAdded";

        public MedicalDeviceAddedNotification(long recipientId, long userId, long deviceId, bool persistToDb)
            : base(recipientId, persistToDb)
        {
            UserId = userId;
            DeviceId = deviceId;
        }

        /// <summary>
        /// Each id falls back to 0 when its key is absent or its text does not parse as a long.
        /// </summary>
        public MedicalDeviceAddedNotification(IDictionary<string, string> properties)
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

            // The base dictionary holds no Type key, so this Add cannot collide, and without it
            // NotificationFactory could not rebuild the object.
            properties.Add(TypeKey, TypeValue);
            properties.Add(UserIdKey, UserId.ToString());
            properties.Add(DeviceIdKey, DeviceId.ToString());

            return properties;
        }


    }
}
