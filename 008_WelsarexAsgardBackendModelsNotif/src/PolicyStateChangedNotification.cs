/*
 * Reports a policy acceptance state for a user and a policy, storing the state in the dictionary
 * as its integer value. Unlike the ids, which fall back to 0, the state is required: the
 * dictionary constructor throws when it is missing or not an integer, and NotificationFactory
 * passes that exception on.
 */
using Welsarex.Asgard.Backend.Models.Common;
using System;
using System.Collections.Generic;

namespace Welsarex.Asgard.Backend.Models.Notifications
{
    public class PolicyStateChangedNotification : Notification
    {
        public const string UserIdKey = "UserId";
        public const string PolicyIdKey = "PolicyId";
        public const string PolicyStateKey = "PolicyState";

        public const string TypeValue = "PolicyStateChanged";

        public PolicyStateChangedNotification(long recipientId, long userId, long policyId, PolicyAcceptanceState policyState, bool persistToDb)
            : base(recipientId, persistToDb)
        {
            UserId = userId;
            PolicyId = policyId;
            PolicyState = policyState;
        }

        public PolicyStateChangedNotification(IDictionary<string,string> properties)
            : base(properties)
        {
            UserId = GetPropertyAsLong(properties, UserIdKey);
            PolicyId = GetPropertyAsLong(properties, PolicyIdKey);

            string policyProperty;
            if (!properties.TryGetValue(PolicyStateKey, out policyProperty))
            {
                throw new System.ArgumentException("Dictioanry must contain value for PolicyState");
            }

            int policyStateInt;
            if (int.TryParse(policyProperty, out policyStateInt))
            {
                // The cast accepts any int, including one that names no defined
                // PolicyAcceptanceState member, because no range check is made.
                PolicyState = (PolicyAcceptanceState)policyStateInt;
            }
            else
            {
                throw new System.ArgumentException("Dictionary must contain valid int value for PolicyState");
            }
        }

        public long UserId { get; set; }
        public long PolicyId { get; set; }
        public PolicyAcceptanceState PolicyState { get; set; }

        public override IDictionary<string, string> GetProperties()
        {
            IDictionary<string, string> properties = base.GetProperties();

            properties.Add(TypeKey, TypeValue);
            properties.Add(UserIdKey, UserId.ToString());
            properties.Add(PolicyIdKey, PolicyId.ToString());
            // Written as the integer rather than the member name so that int.TryParse above can
            // read it: a state whose value is 2 is stored as "2" and cast back to the same member.
            properties.Add(PolicyStateKey, ((int)PolicyState).ToString());

            return properties;
        }
    }
}
