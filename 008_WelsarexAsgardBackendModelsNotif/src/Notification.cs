/*
 * Base of all notifications: it holds the recipient, timestamp, id and persistence flag, writes
 * them into a string dictionary, and offers parse helpers that subclasses use in their dictionary
 * constructors. Subclasses call base.GetProperties first and then add their own keys, including
 * the Type tag that NotificationFactory needs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public abstract class Notification
    {
        public static readonly string IdKey = nameof(Id);
        public static readonly string TimestampKey = "NotificationTimestamp";
        public static readonly string RecipientUserIdKey = nameof(RecipientUserId);
        public static readonly string TypeKey = "Type";  // Reserved by class hierarchy

        public Notification(long recipientUserid, bool persistToDb)
        {
            RecipientUserId = recipientUserid;

            PersistToDb = persistToDb;
        }

        /// <summary>
        /// Reads back only the recipient and the timestamp; Id and PersistToDb are not read, so
        /// after a round trip they stay 0 and false.
        /// </summary>
        public Notification(IDictionary<string, string> properties)
        {
            RecipientUserId = GetPropertyAsLong(properties, RecipientUserIdKey);

            Timestamp = GetPropertyAsTimestamp(properties, TimestampKey, DateTime.UtcNow);
        }

        public DateTime Timestamp { get; set; }

        public long Id { get; set; }

        public long RecipientUserId { get; set; }
        public bool PersistToDb { get; set; }


        public virtual IDictionary<string, string> GetProperties()
        {
            var properties = new Dictionary<string, string>();

            properties.Add(IdKey, Id.ToString());
            // Written with the invariant culture, so GetPropertyAsTimestamp, which parses with the
            // same culture, reads it back whatever the server locale; this general format keeps
            // only whole seconds.
            properties.Add(TimestampKey, Timestamp.ToString(CultureInfo.InvariantCulture));
            properties.Add(RecipientUserIdKey, RecipientUserId.ToString());

            return properties;
        }

        #region Properties Helper

        /// <summary>
        /// Returns defaultValue when the key is missing or the text is not a valid long, including
        /// numbers beyond long's range: "42" gives 42, while "4.2" or "abc" gives 0.
        /// </summary>
        protected long GetPropertyAsLong(IDictionary<string, string> properties, string key, long defaultValue = 0)
        {
            string props;
            if (!properties.TryGetValue(key, out props))
            {
                return defaultValue;
            }

            long val;
            if (long.TryParse(props, out val))
            {
                return val;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns the stored text unchanged, which may be null if the dictionary holds a null
        /// value under the key.
        /// </summary>
        protected string GetPropertyAsString(IDictionary<string, string> properties, string key, string defaultValue = "")
        {
            string props;
            if (!properties.TryGetValue(key, out props))
            {
                return defaultValue;
            }

            return props;

        }

        protected DateTime GetPropertyAsTimestamp(IDictionary<string, string> properties, string key, DateTime defaultValue)
        {
            string timestampProperty;
            if (!properties.TryGetValue(key, out timestampProperty))
            {
                return defaultValue;
            }

            DateTime timestamp;
            if (DateTime.TryParse(timestampProperty, CultureInfo.InvariantCulture, DateTimeStyles.None, out timestamp))
            {
                return timestamp;
            }
            else
            {
                return defaultValue;
            }

        }

        #endregion

    }

}
