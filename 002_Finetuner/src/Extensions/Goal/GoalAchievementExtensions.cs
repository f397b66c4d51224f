/*
 * Converts a local GoalAchievement into a backend Achievement DTO or into a GoalAchievementStored
 * record.
 */
using Finetuner.Models.Goal;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Finetuner.Extensions.Goal
{
    public static class GoalAchievementExtensions
    {
        public static Achievement ToBackendGoalAchievement(this Models.Goal.GoalAchievement goalAchievement)
        {
            // The level goes through ToBackendAchievement, which is a numeric cast between the two
            // enums.
            var backendGoalAchievement = new Achievement
            {
                AchievementLevel = goalAchievement.AchievementLevel.ToBackendAchievement(),
                AchievementDate = goalAchievement.AchievementDate,
            };

            return backendGoalAchievement;
        }

        public static Models.Goal.LocalStore.GoalAchievementStored ToGoalAchievementStored(this Models.Goal.GoalAchievement goalAchievement)
        {
            // The stored form keeps the local level enum as is, with no conversion.
            var goalAchievementStored = new Models.Goal.LocalStore.GoalAchievementStored
            {
                AchievementLevel = goalAchievement.AchievementLevel,
                AchievementDate = goalAchievement.AchievementDate,
            };

            return goalAchievementStored;
        }
    }
}
