/*
 * Converts sequences of local goals into backend DTOs or stored records. Each element goes through
 * the single-goal converters in DataLoggingGoalExtensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Models.Goal;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Finetuner.Extensions.Goal
{
    public static class DataLoggingGoalEnumerableExtensions
    {
        public static IEnumerable<Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingGoal> ToBackendDataLoggingGoalEnumerable(this IEnumerable<Models.Goal.DataLoggingGoal> localGoals)
        {
            if (localGoals == null) throw new ArgumentNullException(nameof(localGoals), "Enumerable cannot be null.");

            // Select is deferred, so only the null check runs now. Each goal is converted when the
            // result is enumerated, and converted again on every further enumeration.
            var backendDataLoggingGoalEnumerable = localGoals.Select(localGoal => localGoal.ToBackendDataLoggingGoal());
            return backendDataLoggingGoalEnumerable;
        }

        public static IEnumerable<DataLoggingGoalStored> ToDataLoggingGoalStoredEnumerable(this IEnumerable<Models.Goal.DataLoggingGoal> dataLoggingGoals)
        {
            if (dataLoggingGoals == null) throw new ArgumentNullException(nameof(dataLoggingGoals), "Enumerable cannot be null.");

            // Same deferred pattern, so new stored objects are produced each time the result is
            // enumerated.
            var dataLoggingGoalStoredEnumerable = dataLoggingGoals.Select(dataLoggingGoal => dataLoggingGoal.ToDataLoggingGoalStored());
            return dataLoggingGoalStoredEnumerable;
        }
    }
}
