/*
 * Immutable goal for a target average of daily usage hours of one data type, owned by a user. The
 * first constructor creates a goal and sets the initial-value update date to the creation date;
 * the second chains through the first and then restores its own update date, achievements and
 * current average. In both, the target is snapped to 0.5-hour steps.
 */
using System;
using System.Collections.Generic;

namespace Finetuner.Models.Goal
{
    public class DataLoggingGoal
    {
        public DataLoggingGoal(long id,
            long userId,
            DataLoggingType targetDataType,
            double targetAverageValueHoursPerDay,
            int initialValueInMinutes,
            DateTime creationDate,
            bool isActive = false)
        {
            Id = id;
            UserId = userId;
            TargetDataType = targetDataType;
            TargetAverageValueHoursPerDay = GetRoundedValueWithStep(targetAverageValueHoursPerDay, 0.5);
            InitialValueInMinutes = initialValueInMinutes;
            CreationDate = creationDate;
            InitialValueUpdatedDate = creationDate;
            IsActive = isActive;
        }

        public DataLoggingGoal(long id,
            long userId,
            DataLoggingType targetDataType,
            double targetAverageValueHoursPerDay,
            int initialValueInMinutes,
            DateTime creationDate,
            DateTime initialValueUpdatedDate,
            IList<GoalAchievement> achievements,
            bool isActive,
            double currentAverageUsageInHours = 0d) : this(id, userId, targetDataType, targetAverageValueHoursPerDay, initialValueInMinutes, creationDate, isActive)
        {
            InitialValueUpdatedDate = initialValueUpdatedDate;
            // Replaces the default empty list with the argument; passing null leaves Achievements
            // null.
            Achievements = achievements;
            CurrentAverageUsageInHours = currentAverageUsageInHours;
        }

        public long Id { get; }
        public DateTime CreationDate { get; }
        public DateTime InitialValueUpdatedDate { get; }
        public long UserId { get; }
        public DataLoggingType TargetDataType { get; }
        public double TargetAverageValueHoursPerDay { get; }
        public int InitialValueInMinutes { get; }
        public double CurrentAverageUsageInHours { get; }
        public bool IsActive { get; }

        public IList<GoalAchievement> Achievements { get; } = new List<GoalAchievement>();

        private double GetRoundedValueWithStep(double targetAverageValueHoursPerDay, double stepValue = 0.5)
        {
            // Divides by the step, rounds, multiplies back: 2.3 gives 4.6, then 5, then 2.5; 2.25
            // gives 4.5, which rounds away from zero to 5, so also 2.5. The second rounding to one
            // decimal trims floating-point residue.
            var roundedTargetValue = Math.Round(targetAverageValueHoursPerDay / stepValue, MidpointRounding.AwayFromZero) * stepValue;
            return Math.Round(roundedTargetValue, 1);
        }
    }
}
