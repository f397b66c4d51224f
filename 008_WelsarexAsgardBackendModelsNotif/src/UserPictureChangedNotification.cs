/*
 * Same shape as the user-data notification, one user id plus the base fields, but tagged
 * "UserPictureChanged", so NotificationFactory builds this class from an otherwise identical
 * dictionary.
 */
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class UserPictureChangedNotification : Notification
    {
        public const string UserIdKey = "UserId";

        public const string TypeValue = "UserPictureChanged";

        public UserPictureChangedNotification(long recipientId, long userId, bool persistToDb)
            : base(recipientId, persistToDb)
        {
            UserId = userId;
        }

        /// <summary>
        /// As with the other id fields, UserId becomes 0 when the entry is missing or is not a
        /// valid long.
        /// </summary>
        public UserPictureChangedNotification(IDictionary<string,string> properties)
            : base(properties)
        {
            UserId = GetPropertyAsLong(properties, UserIdKey);
        }

        public long UserId { get; set; }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            properties.Add(TypeKey, TypeValue);
            properties.Add(UserIdKey, UserId.ToString());

            return properties;
        }


    }
}
