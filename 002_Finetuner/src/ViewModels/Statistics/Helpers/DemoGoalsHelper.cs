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
    /// Demo version of the goals helper: averages come from logged per-day averages plus a random
    /// rise, and levels are granted within minutes.
    /// </summary>
    public class DemoGoalsHelper : Service, IGoalsHelper
    {
        #region Declarations

        private readonly IDataLoggingHelper dataLoggingHelper;
        /// <summary>
        /// Same longest-first order as the real table, but measured in minutes and seconds. 75
        /// seconds of goal age gives LevelThree.
        /// </summary>
        private Dictionary<LevelOfAchivement, TimeSpan> demoLevelsOfAchievement = new Dictionary<LevelOfAchivement, TimeSpan>
        {
            { LevelOfAchivement.LevelNine, new TimeSpan(00, 06, 0) },
            { LevelOfAchivement.LevelEight, new TimeSpan(00, 05, 0) },
            { LevelOfAchivement.LevelSeven, new TimeSpan(00, 04, 0) },
            { LevelOfAchivement.LevelSix, new TimeSpan(00, 03, 0) },
            { LevelOfAchivement.LevelFive, new TimeSpan(00, 02, 0) },
            { LevelOfAchivement.LevelFour, new TimeSpan(00, 01, 30) },
            { LevelOfAchivement.LevelThree, new TimeSpan(00, 01, 10) },
            { LevelOfAchivement.LevelTwo, new TimeSpan(00, 00, 50) },
            { LevelOfAchivement.LevelOne, new TimeSpan(00, 00, 30) },
        };

        #endregion Declarations

        #region Lifecycle

        public DemoGoalsHelper(IDataLoggingHelper dataLoggingHelper)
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

            // We don't do anything here, in demomode
            var resetInitialValueGoals = new List<DataLoggingGoal>();

            foreach (var goal in goalsToUpdate)
            {
                // Throws if no usable logging data matches the goal type.
                var highestAverageUsage = dataLoggingHelper.GetHighestAverageUsageOfDataLoggingType(goal.TargetDataType, processorsUsageData);

                // Get a random increase of usage from 0 to 10%
                var percentOfUsage = highestAverageUsage * 0.1;
                // Between 0 and 10% of the highest average; e.g. a highest average of 4 hours
                // gives 4 to 4.4 hours.
                var increment = GetNextDoubleInRange(0, percentOfUsage);

                // Increment the usage based on this random factor
                var average = increment + highestAverageUsage;

                var newGoal = new DataLoggingGoal(goal.Id,
                                                  goal.UserId,
                                                  goal.TargetDataType,
                                                  goal.TargetAverageValueHoursPerDay,
                                                  goal.InitialValueInMinutes,
                                                  goal.CreationDate,
                                                  goal.InitialValueUpdatedDate,
                                                  goal.Achievements,
                                                  goal.IsActive,
                                                  average);

                updatedGoals.Add(newGoal);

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
        /// A new Random is created on every call, so calls made very close together may return the
        /// same value.
        /// </summary>
        private double GetNextDoubleInRange(double minimum, double maximum)
        {
            Random rand = new Random();
            return rand.NextDouble() * (maximum - minimum) + minimum;
        }

        /// <summary>
        /// Same rules as the non-demo helper, using the demo durations.
        /// </summary>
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
            var currentLevel = demoLevelsOfAchievement
                               .FirstOrDefault(x => timeElapsed.TotalSeconds >= x.Value.TotalSeconds)
                               .Key;

            if (currentLevel == LevelOfAchivement.None)
                return null;

            if (highestAchievement.AchievementLevel >= currentLevel)
                return null;

            // Fills in each level between the highest held and the current one. Levels passed in
            // between reuse the previous achievement's date.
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
