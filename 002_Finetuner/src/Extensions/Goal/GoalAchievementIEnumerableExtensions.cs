/*
 * Sequence helpers for local achievements. Two deferred projections produce backend or stored
 * forms through GoalAchievementExtensions, and an achieved test looks at the highest level
 * present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Models.Goal;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Finetuner.Extensions.Goal
{
    public static class GoalAchievementIEnumerableExtensions
    {
        public static IEnumerable<Achievement> ToBackendGoalAchievementEnumerable(
            this IEnumerable<GoalAchievement> goalAchievements)
        {
            if (goalAchievements == null) throw new ArgumentNullException(nameof(goalAchievements), "Enumerable cannot be null.");

            // Deferred, so items convert on enumeration. Callers that need a list call ToList
            // themselves.
            var backendGoalAchievementEnumerable = goalAchievements.Select(goalAchievement => goalAchievement.ToBackendGoalAchievement());
            return backendGoalAchievementEnumerable;
        }

        public static IEnumerable<Models.Goal.LocalStore.GoalAchievementStored> ToGoalAchievementStoredEnumerable(
            this IEnumerable<GoalAchievement> goalAchievements)
        {
            if (goalAchievements == null) throw new ArgumentNullException(nameof(goalAchievements), "Enumerable cannot be null.");

            var goalAchievementStoredEnumerable = goalAchievements.Select(goalAchievement => goalAchievement.ToGoalAchievementStored());
            return goalAchievementStoredEnumerable;
        }

        /// <summary>
        /// An empty sequence counts as None; a goal counts as achieved when any level above None is
        /// present.
        /// </summary>
        public static bool ToIsAchieved(this IEnumerable<GoalAchievement> goalAchievements)
        {
            // Max compares enum members by their underlying values. For example, [None, LevelTwo]
            // gives LevelTwo, so the goal counts as achieved. Unlike its siblings this method has
            // no null check, so a null sequence throws from Select.
            var maxAchievement = goalAchievements.Select(x => x.AchievementLevel).DefaultIfEmpty(Models.Goal.LevelOfAchivement.None).Max();
            return maxAchievement != Models.Goal.LevelOfAchivement.None;
        }
    }
}
