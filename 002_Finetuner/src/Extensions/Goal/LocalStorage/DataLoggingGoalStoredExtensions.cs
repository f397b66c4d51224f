/*
 * Rebuilds a local DataLoggingGoal from its stored record, reversing ToDataLoggingGoalStored.
 * Every field is copied, including current average usage and the active flag.
 */
using Finetuner.Extensions.Goal.Backend;
using Finetuner.Models.Goal;

namespace Finetuner.Extensions.Goal.LocalStorage
{
    public static class DataLoggingGoalStoredExtensions
    {
        public static Models.Goal.DataLoggingGoal ToDataLoggingGoal(this DataLoggingGoalStored dataLoggingGoalStored)
        {
            // TargetDataType needs no conversion because the record holds the local enum.
            // Achievements go through ToLocalGoalAchievementIList, which throws if the stored list
            // is null.
            var dataLoggingGoal = new Models.Goal.DataLoggingGoal(
                        id: dataLoggingGoalStored.Id,
                        userId: dataLoggingGoalStored.UserId,
                        targetDataType: dataLoggingGoalStored.TargetDataType,
                        targetAverageValueHoursPerDay: dataLoggingGoalStored.TargetAverageValueHoursPerDay,
                        initialValueInMinutes: dataLoggingGoalStored.InitialValueInMinutes,
                        creationDate: dataLoggingGoalStored.CreationDate,
                        initialValueUpdatedDate: dataLoggingGoalStored.InitialValueUpdatedDate,
                        achievements: dataLoggingGoalStored.Achievements.ToLocalGoalAchievementIList(),
                        isActive: dataLoggingGoalStored.IsActive,
                        currentAverageUsageInHours: dataLoggingGoalStored.CurrentAverageUsageInHours
            );

            return dataLoggingGoal;
        }
    }
}
