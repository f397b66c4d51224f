/*
 * Converts stored achievements into a new local list by mapping each one through
 * ToLocalGoalAchievement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Models.Goal;

namespace Finetuner.Extensions.Goal.LocalStorage
{
    public static class GoalAchivementStoredIListExtensions
    {
        public static IList<GoalAchievement> ToLocalGoalAchievementIList(this IEnumerable<Models.Goal.LocalStore.GoalAchievementStored> goalAchievementsStored)
        {
            if (goalAchievementsStored == null) throw new ArgumentNullException(nameof(goalAchievementsStored), "Enumerable cannot be null.");

            var goalAchievementEnumerable = goalAchievementsStored.Select(
                goalAchievementStored => goalAchievementStored.ToLocalGoalAchievement());

            // ToList forces the conversion now, so the goal gets its own list rather than a
            // deferred query.
            return goalAchievementEnumerable.ToList();
        }
    }
}
