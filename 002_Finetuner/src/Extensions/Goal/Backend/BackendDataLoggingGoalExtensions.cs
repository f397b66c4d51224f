/*
 * Builds a local DataLoggingGoal from its backend DTO. The data type and achievement list go
 * through the Backend conversion helpers, and the other fields are copied.
 */
using Finetuner.Models.Goal;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Finetuner.Extensions.Goal.Backend
{
    public static class BackendDataLoggingGoalExtensions
    {
        public static Models.Goal.DataLoggingGoal ToLocalDataLoggingGoal(this Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingGoal backendGoal)
        {
            // Current average usage is not read from the DTO and starts at 0. A null Achievements
            // list makes ToLocalGoalAchievementIList throw ArgumentNullException.
            var localDataLoggingGoal = new Models.Goal.DataLoggingGoal(
                        id: backendGoal.Id,
                        userId: backendGoal.UserId,
                        targetDataType: backendGoal.TargetDataType.ToLocalType(),
                        targetAverageValueHoursPerDay: backendGoal.TargetAverageValueHoursPerDay,
                        initialValueInMinutes: backendGoal.InitialValueInMinutes,
                        creationDate: backendGoal.CreationDate,
                        initialValueUpdatedDate: backendGoal.InitialValueUpdatedDate,
                        achievements: backendGoal.Achievements.ToLocalGoalAchievementIList(),
                        isActive: backendGoal.IsActive,
                        currentAverageUsageInHours: 0
                        );

            return localDataLoggingGoal;
        }
    }
}
