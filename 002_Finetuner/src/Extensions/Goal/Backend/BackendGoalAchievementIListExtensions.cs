/*
 * Converts a backend achievement list into a local IList by mapping each entry through
 * ToLocalGoalAchievement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Models.Goal;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Finetuner.Extensions.Goal.Backend
{
    public static class BackendGoalAchievementIListExtensions
    {
        public static IList<GoalAchievement> ToLocalGoalAchievementIList(this List<Welsarex.Asgard.Backend.Models.DTO.Goals.Achievement> backendAchievements)
        {
            if (backendAchievements == null) throw new ArgumentNullException(nameof(backendAchievements), "List cannot be null.");

            var goalAchievementEnumerable = backendAchievements.Select(backendAchievement =>
                backendAchievement.ToLocalGoalAchievement());

            // ToList runs the projection at once, so the caller gets its own list and any
            // conversion error surfaces here.
            return goalAchievementEnumerable.ToList();
        }
    }
}
