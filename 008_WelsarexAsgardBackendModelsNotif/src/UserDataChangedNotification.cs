/*
 * Signals that a user's data changed. It carries only that user's id alongside the base recipient
 * fields, and round-trips through the "UserDataChanged" tag.
 */
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class UserDataChangedNotification : Notification
    {
        public const string UserIdKey = "UserId";

        public const string TypeValue = "UserDataChanged";

        public UserDataChangedNotification(long recipientId, long userId, bool persistToDb)
            : base(recipientId, persistToDb)
        {
            UserId = userId;
        }

        /// <summary>
        /// An absent or unparseable UserId entry yields 0.
        /// </summary>
        public UserDataChangedNotification(IDictionary<string, string> properties)
            : base(properties)
        {
            UserId = GetPropertyAsLong(properties, UserIdKey);
        }


        public long UserId { get; set; }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            // Several other types use the same UserId key name, so only this Type value identifies
            // the notification.
            properties.Add(TypeKey, TypeValue);
            properties.Add(UserIdKey, UserId.ToString());

            return properties;
        }

    }
}
