namespace Finetuner.Services.Statistics.GoalManagement.Builder
{
    using System;
    using System.Collections.Generic;

    using Finetuner.Models.Goal;

    using Welsarex.Core;

    /// <summary>The demo goal builder.</summary>
    public class DemoGoalBuilder : Service, IDemoGoalBuilder
    {
        /// <summary>
        /// Fields hold the goal being built and are cleared by Reset after each Build.
        /// </summary>
        private long id;

        private DateTime creationDate;

        private long userId;

        private DataLoggingType targetDataType;

        private double targetAverageValueHoursPerDay;

        private int initialValueInMinutes;

        /// <summary>
        /// Reset gives each goal its own list, so goals already built never share achievements.
        /// </summary>
        private IList<GoalAchievement> achievements = new List<GoalAchievement>();

        /// <summary>
        /// Reset does not clear this value, so a current usage set for one goal carries over to the
        /// next one built.
        /// </summary>
        private double currentAverageUsageInHours;

        private bool isActive;

        /// <summary>Initializes a new instance of the <see cref="DemoGoalBuilder" /> class.</summary>
        public DemoGoalBuilder()
        {
            // Defaults are set at construction, so Build works even when no With method was
            // called.
            this.Reset();
        }

        /// <summary>With the id.</summary>
        /// <param name="id">The id.</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithId(long id)
        {
            this.id = id;

            return this;
        }

        /// <summary>WIthes the achievement.</summary>
        /// <param name="achievementLevel">The achievement level.</param>
        /// <param name="date">The date.</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithAchievement(LevelOfAchivement achievementLevel, DateTime date)
        {
            // Achievements are kept in the order added; the builder neither sorts nor removes
            // duplicates.
            this.achievements.Add(new GoalAchievement { AchievementDate = date, AchievementLevel = achievementLevel });

            return this;
        }

        /// <summary>WIthes the creation date.</summary>
        /// <param name="creationDate">The creation date.</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithCreationDate(DateTime creationDate)
        {
            this.creationDate = creationDate;

            return this;
        }

        /// <summary>WIthes the type.</summary>
        /// <param name="targetDataType">Type of the target data.</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithType(DataLoggingType targetDataType)
        {
            this.targetDataType = targetDataType;

            return this;
        }

        /// <summary>With the is active.</summary>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithIsActive(bool isActive)
        {
            this.isActive = isActive;

            return this;
        }

        /// <summary>WIthes the target average value hours per day.</summary>
        /// <param name="targetAverageValueHoursPerDay">The target average value hours per day.</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithTargetAverageValueHoursPerDay(double targetAverageValueHoursPerDay)
        {
            this.targetAverageValueHoursPerDay = targetAverageValueHoursPerDay;

            return this;
        }

        /// <summary>WIthes the initial value hours per day.</summary>
        /// <param name="initialValueInMinutes">The initial value hours per day.</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithInitialValueInMinutes(int initialValueInMinutes)
        {
            this.initialValueInMinutes = initialValueInMinutes;

            return this;
        }

        /// <summary>Withes the current average usage in hours.</summary>
        /// <param name="currentAverageUsageInHours">The current average usage in hours.</param>
        /// <returns>The <see cref="IDemoGoalBuilder" />.</returns>
        public IDemoGoalBuilder WithCurrentAverageUsageInHours(double currentAverageUsageInHours)
        {
            this.currentAverageUsageInHours = currentAverageUsageInHours;

            return this;
        }

        /// <summary>Builds this instance.</summary>
        /// <returns>The <see cref="DataLoggingGoal" />.</returns>
        public DataLoggingGoal Build()
        {
            // The creation date is passed twice, so the second date parameter always equals the
            // creation date.
            var result = new DataLoggingGoal(
                this.id,
                this.userId,
                this.targetDataType,
                this.targetAverageValueHoursPerDay,
                this.initialValueInMinutes,
                this.creationDate,
                this.creationDate,
                this.achievements,
                this.isActive,
                this.currentAverageUsageInHours);
            // Reset runs after the goal is built, so the builder can be reused for a fresh goal at
            // once.
            this.Reset();

            return result;
        }

        /// <summary>Resets this instance.</summary>
        private void Reset()
        {
            // The creation date and id each read the clock, so they can differ by a few ticks.
            DateTime now = DateTime.UtcNow;

            // Ticks serve as the default id; goals built within the same tick share an id unless
            // WithId is called.
            this.id = DateTime.UtcNow.Ticks;
            this.userId = 0;
            this.targetDataType = DataLoggingType.AverageUsagePerDayInHours;
            // Default target is 5 hours per day with an initial value of 2 minutes.
            this.targetAverageValueHoursPerDay = 5;
            this.initialValueInMinutes = 2;
            this.creationDate = now;
            this.achievements = new List<GoalAchievement>();
            this.isActive = false;
        }
    }
}
