/*
 * Converts a backend achievement DTO into a local GoalAchievement. The level is mapped with
 * ToLocalAchievementLevel and the date is copied as is.
 */
using Finetuner.Models.Goal;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Finetuner.Extensions.Goal.Backend
{
    public static class BackendAchievementExtension
    {
        public static GoalAchievement ToLocalGoalAchievement(this Achievement backendGoalAchievement)
        {
            var localGoalAchievement = new GoalAchievement
            {
                AchievementLevel = backendGoalAchievement.AchievementLevel.ToLocalAchievementLevel(),
                AchievementDate = backendGoalAchievement.AchievementDate,
            };

            return localGoalAchievement;
        }
    }
}
