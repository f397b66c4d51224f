/*
 * Converts backend goal DTOs into local goal models, one item at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Models.Goal;

namespace Finetuner.Extensions.Goal.Backend
{
    public static class BackendGoalEnumerableExtensions
    {
        public static IEnumerable<DataLoggingGoal> ToLocalDataLoggingGoalEnumerable(this IEnumerable<Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingGoal> backendGoals)
        {
            // The null check runs at call time, but Select is deferred, so each item converts only
            // when enumerated, and again on every enumeration.
            if (backendGoals == null) throw new ArgumentNullException(nameof(backendGoals), "Enumerable cannot be null.");

            var result = backendGoals.Select(backendGoal => backendGoal.ToLocalDataLoggingGoal());

            return result;
        }

    }
}
