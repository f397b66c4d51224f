/*
 * Provides goal management for demo mode. It reads and writes goals through a local storage
 * repository and implements the same service interface that the backend-based service uses. Active
 * goals come straight from storage. The history is three fixed sample goals, dated relative to the
 * current time, followed by every stored goal, and it is filtered in memory. Setting a goal builds
 * it locally, marks stored goals of the same type inactive and writes the list back. Each method
 * runs synchronously and returns an already completed task.
 */
namespace Finetuner.Services.Statistics.GoalManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Finetuner.Extensions;
    using Finetuner.Extensions.Goal;
    using Finetuner.Extensions.Goal.LocalStorage;
    using Finetuner.Models.Goal;
    using Finetuner.Repositories.GoalRepository.Contracts;
    using Finetuner.Services.Statistics.GoalManagement.Builder;

    using Welsarex.Core;

    /// <summary>Demo goal management service.</summary>
    public class DemoGoalManagementService : Service, IGoalManagementService
    {
        private const double minimumRandomValueForCurrentAverageUsage = 0.1;

        private const double maximumRandomValueOverflowFactor = 0.5;

        /// <summary>
        /// All reads and writes of goals in this class go through this repository.
        /// </summary>
        private readonly IGoalManagementLocalStorageRepository goalManagementLocalStorageRepository;

        /// <summary>
        /// Shared across calls. Each chain in GetDemoHistoryOfGoals ends in Build, and with
        /// DemoGoalBuilder, Build resets the fields, so one sample goal's achievements do not carry
        /// over into the next.
        /// </summary>
        private readonly IDemoGoalBuilder goalBuilder;

        /// <summary>Initializes a new instance of the <see cref="DemoGoalManagementService" /> class.</summary>
        /// <param name="goalManagementLocalStorageRepository">The goal management local storage repository.</param>
        /// <param name="goalBuilder">The goal builder.</param>
        public DemoGoalManagementService(
            IGoalManagementLocalStorageRepository goalManagementLocalStorageRepository,
            IDemoGoalBuilder goalBuilder)
        {
            this.goalManagementLocalStorageRepository = goalManagementLocalStorageRepository;
            this.goalBuilder = goalBuilder;
        }

        /// <summary>Gets all active goals.</summary>
        /// <param name="ownerID">The user id.</param>
        /// <returns>Active goals.</returns>
        public Task<IEnumerable<DataLoggingGoal>> GetActiveGoalsAsync(long ownerID)
        {
            // The local read is synchronous and is wrapped in a completed task. The result can be
            // null when the repository returns null.
            return Task.FromResult(this.GetActiveGoalsFromLocalStorage(ownerID));
        }

        /// <summary>Gets the active goals from local storage.</summary>
        /// <param name="userId">The user id.</param>
        /// <returns>Active goals.</returns>
        private IEnumerable<DataLoggingGoal> GetActiveGoalsFromLocalStorage(long userId)
        {
            IEnumerable<DataLoggingGoalStored> goals = this.goalManagementLocalStorageRepository.GetGoals(userId);
            // The null-conditional keeps a null repository result as null instead of turning it
            // into an empty sequence.
            var activeGoals = goals?.Where(x => x.IsActive);

            return activeGoals?.ToDataLoggingGoalEnumerable();
        }

        /// <summary>Gets the history of goals.</summary>
        /// <param name="userId">The user id.</param>
        /// <param name="isAchieved">The is achieved.</param>
        /// <param name="fromdate">The fromdate.</param>
        /// <param name="toDate">To date.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <returns>History of goals.</returns>
        public Task<IEnumerable<DataLoggingGoal>> GetHistoryOfGoalsAsync(long userId, bool? isAchieved, DateTime? fromdate, DateTime? toDate, int offset, int count = 10)
        {
            // Sample goals come first, followed by every goal in local storage, whether active or
            // not.
            IEnumerable<DataLoggingGoal> result = this.GetDemoHistoryOfGoals(userId);

            if (isAchieved.HasValue)
            {
                // Keeps only goals whose achievement list converts, through ToIsAchieved, to the
                // requested flag.
                result = result.Where(goal => goal.Achievements.ToIsAchieved() == isAchieved.Value);
            }

            if (result != null && fromdate.HasValue)
            {
                // Both date bounds are inclusive and compare against CreationDate.
                result = result.Where(goal => goal.CreationDate >= fromdate.Value);
            }

            if (result != null && toDate.HasValue)
            {
                result = result.Where(goal => goal.CreationDate <= toDate.Value);
            }

            // The whole filtered history is returned as a single page. Offset 0 yields every
            // match, and any other offset, such as 10, yields an empty list, which ends paging on
            // the caller's side.
            IEnumerable<DataLoggingGoal> output = offset == 0
                                                      ? result ?? new List<DataLoggingGoal>()
                                                      : new List<DataLoggingGoal>();

            return Task.FromResult(output);
        }

        /// <summary>Gets the demo history of goals.</summary>
        /// <param name="userId">The user id.</param>
        private IEnumerable<DataLoggingGoal> GetDemoHistoryOfGoals(long userId)
        {
            // Taking the time once keeps all sample dates consistent relative to each other.
            DateTime utcNow = DateTime.UtcNow;

            // With DemoGoalBuilder, the sample goals get its defaults where not set: inactive, a
            // target of 5 hours and an id taken from the clock ticks. The first goal reaches level
            // six 5 days ago, and the other two reach level nine 460 and 1140 days ago.
            List<DataLoggingGoal> goals = new List<DataLoggingGoal>
                                              {
                                                  this.goalBuilder
                                                      .WithType(DataLoggingType.AverageUsagePerDayInHours)
                                                      .WithCreationDate(utcNow.AddDays(-95))
                                                      .WithAchievement(LevelOfAchivement.None, utcNow.AddDays(-95))
                                                      .WithAchievement(LevelOfAchivement.LevelOne, utcNow.AddDays(-88))
                                                      .WithAchievement(LevelOfAchivement.LevelTwo, utcNow.AddDays(-81))
                                                      .WithAchievement(LevelOfAchivement.LevelThree, utcNow.AddDays(-74))
                                                      .WithAchievement(LevelOfAchivement.LevelFour, utcNow.AddDays(-65))
                                                      .WithAchievement(LevelOfAchivement.LevelFive, utcNow.AddDays(-35))
                                                      .WithAchievement(LevelOfAchivement.LevelSix, utcNow.AddDays(-5))
                                                      .Build(),
                                                  this.goalBuilder
                                                      .WithType(DataLoggingType.SpeechInNoiseAveragePerDayInHours)
                                                      .WithCreationDate(utcNow.AddDays(-820))
                                                      .WithAchievement(LevelOfAchivement.None, utcNow.AddDays(-820))
                                                      .WithAchievement(LevelOfAchivement.LevelOne, utcNow.AddDays(-813))
                                                      .WithAchievement(LevelOfAchivement.LevelTwo, utcNow.AddDays(-806))
                                                      .WithAchievement(LevelOfAchivement.LevelThree, utcNow.AddDays(-799))
                                                      .WithAchievement(LevelOfAchivement.LevelFour, utcNow.AddDays(-790))
                                                      .WithAchievement(LevelOfAchivement.LevelFive, utcNow.AddDays(-760))
                                                      .WithAchievement(LevelOfAchivement.LevelSix, utcNow.AddDays(-730))
                                                      .WithAchievement(LevelOfAchivement.LevelSeven, utcNow.AddDays(-640))
                                                      .WithAchievement(LevelOfAchivement.LevelEight, utcNow.AddDays(-550))
                                                      .WithAchievement(LevelOfAchivement.LevelNine, utcNow.AddDays(-460))
                                                      .Build(),
                                                  this.goalBuilder
                                                      .WithType(DataLoggingType.SpeechInNoiseAveragePerDayInHours)
                                                      .WithCreationDate(utcNow.AddDays(-1500))
                                                      .WithAchievement(LevelOfAchivement.None, utcNow.AddDays(-1500))
                                                      .WithAchievement(LevelOfAchivement.LevelOne, utcNow.AddDays(-1493))
                                                      .WithAchievement(LevelOfAchivement.LevelTwo, utcNow.AddDays(-1486))
                                                      .WithAchievement(LevelOfAchivement.LevelThree, utcNow.AddDays(-1479))
                                                      .WithAchievement(LevelOfAchivement.LevelFour, utcNow.AddDays(-1470))
                                                      .WithAchievement(LevelOfAchivement.LevelFive, utcNow.AddDays(-1440))
                                                      .WithAchievement(LevelOfAchivement.LevelSix, utcNow.AddDays(-1410))
                                                      .WithAchievement(LevelOfAchivement.LevelSeven, utcNow.AddDays(-1320))
                                                      .WithAchievement(LevelOfAchivement.LevelEight, utcNow.AddDays(-1230))
                                                      .WithAchievement(LevelOfAchivement.LevelNine, utcNow.AddDays(-1140))
                                                      .Build()
                                              };

            // Sample history is still returned when reading local storage throws, because the
            // exception is swallowed.
            try
            {
                // Stored goals are converted and appended after the sample goals, so they appear
                // last.
                var activeGoals = this.goalManagementLocalStorageRepository.GetGoals(userId)?.ToDataLoggingGoalEnumerable();
                activeGoals?.ForEach(activeGoal => goals.Add(activeGoal));
            }
            catch (Exception)
            {
            }

            return goals;
        }

        /// <summary>Sets the active goal asynchronous.</summary>
        /// <param name="ownerId">The user id.</param>
        /// <param name="targetedDataType">Type of the targeted data.</param>
        /// <param name="targetGoalValue">the target goal.</param>
        /// <param name="dataLoggingEntryInitialValueInMinutes">The data logging entry initial value in minutes.</param>
        /// <returns>An empty task.</returns>
        public Task SetActiveGoalAsync(
            long ownerId,
            DataLoggingType targetedDataType,
            double targetGoalValue,
            int dataLoggingEntryInitialValueInMinutes)
        {
            // Uses the clock ticks as the id and the current time for both dates. It starts with a
            // single achievement at level None, is active, and has a current average usage of 0.
            var goal = new DataLoggingGoal(
                DateTime.UtcNow.Ticks,
                ownerId,
                targetedDataType,
                targetGoalValue,
                dataLoggingEntryInitialValueInMinutes,
                DateTime.UtcNow,
                DateTime.UtcNow,
                new List<GoalAchievement> { new GoalAchievement { AchievementDate = DateTime.UtcNow, AchievementLevel = LevelOfAchivement.None } },
                true,
                0);
            // Stores the new goal together with deactivating older goals of the same type, in a
            // single write.
            this.DeactivateOldAndSetNewGoal(goal);

            // All work is already done synchronously, so the returned task is already complete.
            return Task.CompletedTask;
        }

        /// <summary>Deactivates the old goal of given goals and sets goal to given.</summary>
        /// <param name="goalToSet">The goal to set.</param>
        private void DeactivateOldAndSetNewGoal(DataLoggingGoal goalToSet)
        {
            // Copying into a list lets the new goal be appended. A null result starts from an
            // empty list.
            IList<DataLoggingGoalStored> activeGoals = this.goalManagementLocalStorageRepository.GetGoals(goalToSet.UserId)?.ToList() ?? new List<DataLoggingGoalStored>();

            // Deactivation runs before the Add, so the new goal, which has the same type, stays
            // active. ForEach forces the lazy Where and changes the stored objects in place.
            activeGoals.Where(goal => goal.TargetDataType == goalToSet.TargetDataType).ForEach(x => x.IsActive = false);
            // Every stored goal, plus the new one, is written back in one UpdateGoals call.
            activeGoals.Add(goalToSet.ToDataLoggingGoalStored());

            this.goalManagementLocalStorageRepository.UpdateGoals(activeGoals);
        }

        /// <summary>Updates the achivements asynchronous.</summary>
        /// <param name="goalsWithNewAchievements">The goals with new achievements.</param>
        /// <returns>An empty task.</returns>
        public Task UpdateAchievementsAsync(IEnumerable<DataLoggingGoal> goalsWithNewAchievements)
        {
            // The achievement update writes the given goals back; other stored goals are kept.
            this.goalManagementLocalStorageRepository.UpdateGoals(goalsWithNewAchievements.ToDataLoggingGoalStoredEnumerable());

            return Task.CompletedTask;
        }

        /// <summary>Deactivates the goals asynchronous.</summary>
        /// <param name="goalIds">The goal ids.</param>
        /// <returns>An empty task.</returns>
        public Task DeactivateGoalsAsync(IEnumerable<long> goalIds)
        {
            // Each id is looked up and written back separately, in the order given.
            foreach (long goalId in goalIds)
            {
                var goal = this.goalManagementLocalStorageRepository.GetGoal(goalId);

                // An id with no stored goal is skipped without error.
                if (goal == null)
                {
                    continue;
                }

                // Only the active flag changes, and the goal is then saved back through the
                // repository.
                goal.IsActive = false;
                this.goalManagementLocalStorageRepository.UpdateGoal(goal);
            }

            return Task.CompletedTask;
        }

        /// <summary>Goals with updated initial values.</summary>
        /// <param name="fixedGoals">The goals with updated inital values.</param>
        /// <returns>An empty task.</returns>
        public Task UpdateInitialValuesForGoalsAsync(IEnumerable<DataLoggingGoal> fixedGoals)
        {
            // Returns a completed task and leaves local storage untouched.
            return Task.CompletedTask;
        }
    }
}
