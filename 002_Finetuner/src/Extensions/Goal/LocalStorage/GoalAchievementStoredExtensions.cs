/*
 * Turns a stored achievement back into a local GoalAchievement, copying level and date with no
 * enum conversion.
 */
using Finetuner.Models.Goal;

namespace Finetuner.Extensions.Goal.LocalStorage
{
    public static class GoalAchievementStoredExtensions
    {
        public static GoalAchievement ToLocalGoalAchievement(this Models.Goal.LocalStore.GoalAchievementStored goalAchievementStored)
        {
            var localGoalAchievement = new GoalAchievement
            {
                AchievementLevel = goalAchievementStored.AchievementLevel,
                AchievementDate = goalAchievementStored.AchievementDate,
            };

            return localGoalAchievement;
        }
    }
}
