/*
 * Lazily turns stored goal records back into local DataLoggingGoal objects through
 * ToDataLoggingGoal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Models.Goal;

namespace Finetuner.Extensions.Goal.LocalStorage
{
    public static class DataLoggingGoalStoredEnumerableExtensions
    {
        public static IEnumerable<Models.Goal.DataLoggingGoal> ToDataLoggingGoalEnumerable(this IEnumerable<DataLoggingGoalStored> dataLoggingGoalStoredEnumerable)
        {
            if (dataLoggingGoalStoredEnumerable == null) throw new ArgumentNullException(nameof(dataLoggingGoalStoredEnumerable), "Enumerable cannot be null.");

            // Deferred, so every enumeration builds new goal instances from the stored records.
            var dataLoggingGoalEnumerable = dataLoggingGoalStoredEnumerable.Select(dataLoggingGoalStored =>
                dataLoggingGoalStored.ToDataLoggingGoal());
            return dataLoggingGoalEnumerable;
        }
    }
}
