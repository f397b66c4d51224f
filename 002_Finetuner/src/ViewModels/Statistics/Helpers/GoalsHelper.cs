using Finetuner.Models;
using Finetuner.Models.Goal;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;
using Welsarex.Core;
using Dradedor.Core.Utility.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.ViewModels.Statistics.Helpers
{
    /// <summary>
    /// Works out each goal's current daily average since its start point and grants achievement
    /// levels from how long the goal has existed.
    /// </summary>
    public class GoalsHelper : Service, IGoalsHelper
    {
        #region Declarations

        private readonly IDataLoggingHelper dataLoggingHelper;
        /// <summary>
        /// Ordered from the longest duration down, because the level lookup takes the first entry
        /// whose duration has passed. Goal age against these: 35 days gives LevelFour, 6 days gives
        /// no level.
        /// </summary>
        private Dictionary<LevelOfAchivement, TimeSpan> levelsOfAchievement = new Dictionary<LevelOfAchivement, TimeSpan>
        {
            { LevelOfAchivement.LevelNine, new TimeSpan(360, 0, 0, 0) },
            { LevelOfAchivement.LevelEight, new TimeSpan(270, 0, 0, 0) },
            { LevelOfAchivement.LevelSeven, new TimeSpan(180, 0, 0, 0) },
            { LevelOfAchivement.LevelSix, new TimeSpan(90, 0, 0, 0) },
            { LevelOfAchivement.LevelFive, new TimeSpan(60, 0, 0, 0) },
            { LevelOfAchivement.LevelFour, new TimeSpan(30, 0, 0, 0) },
            { LevelOfAchivement.LevelThree, new TimeSpan(21, 0, 0, 0) },
            { LevelOfAchivement.LevelTwo, new TimeSpan(14, 0, 0, 0) },
            { LevelOfAchivement.LevelOne, new TimeSpan(07, 0, 0, 0) },
        };

        #endregion Declarations

        #region Lifecycle

        public GoalsHelper(IDataLoggingHelper dataLoggingHelper)
        {
            this.dataLoggingHelper = dataLoggingHelper;
        }

        #endregion Lifecycle

        #region Public

        /// <summary>
        /// Returns a list of updated goals, a list of goals with updated achievements and a list of goals that need their initial value to be reset
        /// </summary>
        /// <returns>Three sets of goals. First the ones updated, second the ones with updated achievements, third the ones that need to be reset.</returns>
        public (IEnumerable<DataLoggingGoal>, IEnumerable<DataLoggingGoal>, IEnumerable<DataLoggingGoal>) UpdateAverageUsageAndAchivements(
            IEnumerable<ProcessorUsageData> processorsUsageData, IEnumerable<DataLoggingGoal> goalsToUpdate)
        {
            var updatedGoals = new List<DataLoggingGoal>();
            var updatedAchievementsGoals = new List<DataLoggingGoal>();
            var resetInitialValueGoals = new List<DataLoggingGoal>();
            foreach (var goal in goalsToUpdate)
            {
                // May lower the goal's starting value when the logged totals are below it. Such
                // goals are also reported in the third result so the caller can store the new
                // value.
                var validation = ValidateInitialValueOfGoal(goal, processorsUsageData);
                var validatedGoal = validation.Item1;
                if (validation.Item2)
                {
                    // true if the initial value was updated
                    resetInitialValueGoals.Add(validatedGoal);
                }

                // Uses the validated goal, so any lowered starting value and its reset date feed
                // into the average.
                var average = GetAverageUsageInHoursForDataLoggingType(validatedGoal.InitialValueUpdatedDate,
                                                                       validatedGoal.InitialValueInMinutes,
                                                                       validatedGoal.TargetDataType,
                                                                       processorsUsageData);

                var newGoal = new DataLoggingGoal(validatedGoal.Id, 
                                                  validatedGoal.UserId,
                                                  validatedGoal.TargetDataType,
                                                  validatedGoal.TargetAverageValueHoursPerDay,
                                                  validatedGoal.InitialValueInMinutes,
                                                  validatedGoal.CreationDate,
                                                  validatedGoal.InitialValueUpdatedDate,
                                                  validatedGoal.Achievements,
                                                  validatedGoal.IsActive,
                                                  average);

                updatedGoals.Add(newGoal);

                // Achievements are judged on the new goal, which already carries the fresh
                // average.
                var updateAchiements = UpdateGoalAchievements(newGoal);
                if (updateAchiements.HasValue)
                    updatedAchievementsGoals.Add(updateAchiements.Value);
            }

            // we need to return 3 results
            // 1 - updates goals
            // 2- updated goals achievements
            // 3 - goals to reset
            return (updatedGoals, updatedAchievementsGoals, resetInitialValueGoals);
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Because we need to calculate the average usage of the goal, and this goal is calculate from the user onboarding date, sometimes the user onboarding date
        /// won't match the processor usage data date. THerefore he initial value of the goal must be updated to the lowest date of the processors usage data, so
        /// the average usage can be calculate correctly.
        /// </summary>
        private (DataLoggingGoal, bool) ValidateInitialValueOfGoal(DataLoggingGoal goalToCheck,
                                                                        IEnumerable<ProcessorUsageData> processorUsageData)
        {
            // Despite the name, this holds the highest total. If that total is below the stored
            // starting value, the starting value is moved down to it and its date is set to now.
            var lowestUsageOfDataLoggingType = dataLoggingHelper
                .GetHighestTotalUsageOfDataLoggingType(goalToCheck.TargetDataType, processorUsageData);

            if (lowestUsageOfDataLoggingType < goalToCheck.InitialValueInMinutes)
            {
                var newGoal = new DataLoggingGoal(goalToCheck.Id,
                                                  goalToCheck.UserId,
                                                  goalToCheck.TargetDataType,
                                                  goalToCheck.TargetAverageValueHoursPerDay,
                                                  lowestUsageOfDataLoggingType,
                                                  goalToCheck.CreationDate,
                                                  DateTime.UtcNow,
                                                  goalToCheck.Achievements,
                                                  goalToCheck.IsActive,
                                                  goalToCheck.CurrentAverageUsageInHours);
                return (newGoal, true);
            }
            else
            {
                return (goalToCheck, false);
            }
        }

        /// <summary>
        /// Average per day since the given date, e.g. a highest total of 900 minutes, a start of
        /// 300, and 4 days elapsed gives 600 / 60 / 4 = 2.5 hours.
        /// </summary>
        private double GetAverageUsageInHoursForDataLoggingType(DateTime creationDate,
                                                                int initialValueInMinutes,
                                                                DataLoggingType dataLoggingType,
                                                                IEnumerable<ProcessorUsageData> processorUsageData)
        {
            // Throws when there is no usable logging data, as described in the data logging
            // helper.
            var highestUsageOfDataLoggingType = dataLoggingHelper.GetHighestTotalUsageOfDataLoggingType(dataLoggingType,
                                                                                                        processorUsageData);

            var usageSinceCreationInMinutes = highestUsageOfDataLoggingType - initialValueInMinutes;
            var usageSinceCreationInHours = usageSinceCreationInMinutes / 60d;
            var timeElapsed = DateTime.Now.Subtract(creationDate);
            var numberOfDaysElapsed = timeElapsed.TotalDays;

            // due to goal and usage dates mismatch, this can return negatives
            numberOfDaysElapsed = numberOfDaysElapsed < 1 ? 1 : numberOfDaysElapsed;

            var averageUsagePerDayInHours = usageSinceCreationInHours / numberOfDaysElapsed;
            // Rounded to one decimal place.
            return Math.Round(averageUsagePerDayInHours, 1);
        }

        private Optional<DataLoggingGoal> UpdateGoalAchievements(DataLoggingGoal goal)
        {
            // we want to inform the user of their ultimate achievement of each that they've completed on the day they reached it. For reaching less than the maximum level achievement, we want to inform it at the smallest achieved level, even if this took place backdays (prior to this update).
            if (goal.CurrentAverageUsageInHours < goal.TargetAverageValueHoursPerDay)
                return null;

            // we could also do a simple comparison, but a more secure approach is verify using a level of achievement
            var highestAchievement = goal.Achievements.FirstOrDefault(achievement => 
                                                                        achievement.AchievementLevel == goal.Achievements
                                                                                                            .Max(x => x.AchievementLevel));
            if (highestAchievement.AchievementLevel == LevelOfAchivement.LevelNine)
                return null;

            // how long has the goal been set, since its creation
            var timeElapsed = DateTime.UtcNow.Subtract(goal.CreationDate);

            // The first entry whose duration has already elapsed is the current level of achievement.
            var currentLevel = levelsOfAchievement
                               .FirstOrDefault(x => timeElapsed.TotalSeconds >= x.Value.TotalSeconds)
                               .Key;

            if (currentLevel == LevelOfAchivement.None)
                return null;

            // Nothing to add when the age-based level has already been recorded.
            if (highestAchievement.AchievementLevel >= currentLevel)
                return null;

            // Adds every level above the highest one held, up to the current level, in enum order.
            // Skipped levels take the earlier achievement's date; only the current level is
            // stamped now.
            foreach (LevelOfAchivement level in Enum.GetValues(typeof(LevelOfAchivement)))
            {
                if (level > currentLevel)
                    break;

                if (level <= highestAchievement.AchievementLevel)
                    continue;

                goal.Achievements.Add(new GoalAchievement
                {
                    AchievementDate = level == currentLevel ? DateTime.UtcNow : highestAchievement.AchievementDate,
                    AchievementLevel = level
                });
            }

            return goal;
        }

        #endregion Private
    }
}
