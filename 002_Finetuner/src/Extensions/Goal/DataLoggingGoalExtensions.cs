/*
 * Converts one local DataLoggingGoal into a backend DTO or into a stored record for local
 * persistence. The backend form maps the data type and achievement levels to backend enums. The
 * stored form keeps the local enums and also carries the current average usage and the active
 * flag, which the backend mapping does not set.
 */
using System.Linq;
using Finetuner.Models.Goal;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Finetuner.Extensions.Goal
{
    public static class DataLoggingGoalExtensions
    {
        public static Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingGoal ToBackendDataLoggingGoal(this Models.Goal.DataLoggingGoal localGoal)
        {
            // Achievements is materialized with ToList so the DTO holds a concrete list. IsActive
            // and CurrentAverageUsageInHours are left unset on the DTO.
            var backendDataLoggingGoal = new Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingGoal
            {
                Id = localGoal.Id,

                UserId = localGoal.UserId,

                TargetDataType = localGoal.TargetDataType.ToBackendType(),
                TargetAverageValueHoursPerDay = localGoal.TargetAverageValueHoursPerDay,

                InitialValueInMinutes = localGoal.InitialValueInMinutes,

                CreationDate = localGoal.CreationDate,
                InitialValueUpdatedDate = localGoal.InitialValueUpdatedDate,

                Achievements = localGoal.Achievements.ToBackendGoalAchievementEnumerable().ToList()
            };

            return backendDataLoggingGoal;
        }

        public static DataLoggingGoalStored ToDataLoggingGoalStored(this Models.Goal.DataLoggingGoal dataLoggingGoal)
        {
            // TargetDataType and achievement levels stay as local enum values. This lets
            // DataLoggingGoalStoredExtensions copy them back without conversion.
            var dataLoggingGoalStored = new DataLoggingGoalStored
            {
                Id = dataLoggingGoal.Id,

                UserId = dataLoggingGoal.UserId,

                CreationDate = dataLoggingGoal.CreationDate,
                InitialValueUpdatedDate = dataLoggingGoal.InitialValueUpdatedDate,

                TargetDataType = dataLoggingGoal.TargetDataType,
                TargetAverageValueHoursPerDay = dataLoggingGoal.TargetAverageValueHoursPerDay,

                InitialValueInMinutes = dataLoggingGoal.InitialValueInMinutes,
                CurrentAverageUsageInHours =  dataLoggingGoal.CurrentAverageUsageInHours,

                Achievements = dataLoggingGoal.Achievements.ToGoalAchievementStoredEnumerable().ToList(),

                IsActive = dataLoggingGoal.IsActive,
            };

            return dataLoggingGoalStored;
        }
    }
}
