/*
 * Mutable counterpart of DataLoggingGoal with public setters and GoalAchievementStored entries,
 * suited to serialization. Its target value is not rounded here; rounding to half hours happens
 * only when a DataLoggingGoal is constructed.
 */
using System;
using System.Collections.Generic;
using Finetuner.Models.Goal.LocalStore;

namespace Finetuner.Models.Goal
{
    public class DataLoggingGoalStored
    {
        public long Id { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime InitialValueUpdatedDate { get; set; }
        public long UserId { get; set; }
        public DataLoggingType TargetDataType { get; set; }
        public double TargetAverageValueHoursPerDay { get; set; }
        public int InitialValueInMinutes { get; set; }
        public double CurrentAverageUsageInHours { get; set; }
        public bool IsActive { get; set; }

        public IList<GoalAchievementStored> Achievements { get; set; } = new List<GoalAchievementStored>();
    }
}
