namespace Finetuner.Services.Statistics.GoalManagement
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Finetuner.Models.Goal;
    using Finetuner.Repositories.GoalRepository.Contracts;

    using Welsarex.Core;

    /// <summary>Goal management service.</summary>
    public class GoalManagementService : Service, IGoalManagementService
    {
        /// <summary>
        /// All goal data is held by the backend; this service stores nothing locally.
        /// </summary>
        private readonly IGoalManagementBackendRepository goalManagementBackendRepository;

        /// <summary>Initializes a new instance of the <see cref="GoalManagementService" /> class.</summary>
        /// <param name="goalManagementBackendRepository">The goal management backend repository.</param>
        public GoalManagementService(IGoalManagementBackendRepository goalManagementBackendRepository)
        {
            this.goalManagementBackendRepository = goalManagementBackendRepository;
        }

        /// <summary>Gets all active goals.</summary>
        /// <param name="ownerID">The user id.</param>
        /// <returns>Active goals.</returns>
        public async Task<IEnumerable<DataLoggingGoal>> GetActiveGoalsAsync(long ownerID)
        {
            // Active goals come straight from the backend, with no filtering or null handling
            // added here.
            var result = await this.goalManagementBackendRepository.GetCurrentlySetGoalsAsync(ownerID);

            return result;
        }

        /// <summary>Gets the history of goals.</summary>
        /// <param name="userId">The user id.</param>
        /// <param name="isAchieved">The is achieved.</param>
        /// <param name="fromdate">The fromdate.</param>
        /// <param name="toDate">To date.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <returns>History of goals.</returns>
        public async Task<IEnumerable<DataLoggingGoal>> GetHistoryOfGoalsAsync(long userId, bool? isAchieved, DateTime? fromdate, DateTime? toDate, int offset, int count = 10)
        {
            // Filtering and paging are left to the backend, so offset and count carry real paging
            // meaning here, unlike in demo mode.
            var result = await this.goalManagementBackendRepository.GetHistroyOfGoals(userId, isAchieved, fromdate, toDate, offset, count);

            return result;
        }

        /// <summary>Sets the active goal asynchronous.</summary>
        /// <param name="ownerId">The user id.</param>
        /// <param name="targetedDataType">Type of the targeted data.</param>
        /// <param name="targetGoalValue">the target goal.</param>
        /// <param name="dataLoggingEntryInitialValueInMinutes">The data logging entry initial value in minutes.</param>
        /// <returns>An empty task.</returns>
        public async Task SetActiveGoalAsync(
            long ownerId,
            DataLoggingType targetedDataType,
            double targetGoalValue,
            int dataLoggingEntryInitialValueInMinutes)
        {
            // An id of 0 marks a goal not yet stored; the backend assigns the id and is expected
            // to deactivate older goals.
            var goalToSet = new DataLoggingGoal(0, ownerId, targetedDataType, targetGoalValue, dataLoggingEntryInitialValueInMinutes, DateTime.UtcNow, true);
            // Exceptions from the backend propagate to the caller.
            await this.goalManagementBackendRepository.StoreGoalAsync(goalToSet);
        }

        /// <summary>Updates the achivements asynchronous.</summary>
        /// <param name="goalsWithNewAchievements">The goals with new achievements.</param>
        /// <returns>An empty task.</returns>
        public async Task UpdateAchievementsAsync(IEnumerable<DataLoggingGoal> goalsWithNewAchievements)
        {
            // Achievements are sent to the backend as they are given, with no merge done here.
            await this.goalManagementBackendRepository.UpdateGoalsAsync(goalsWithNewAchievements);
        }

        /// <summary>Deactivates the goals asynchronous.</summary>
        /// <param name="goalIds">The goal ids.</param>
        /// <returns>An empty task.</returns>
        public async Task DeactivateGoalsAsync(IEnumerable<long> goalIds)
        {
            // Which ids exist is checked by the backend, not here.
            await this.goalManagementBackendRepository.DeactivateGoals(goalIds);
        }

        /// <summary>Goals with updated initial values.</summary>
        /// <param name="fixedGoals">The goals with updated inital values.</param>
        /// <returns>An empty task.</returns>
        public async Task UpdateInitialValuesForGoalsAsync(IEnumerable<DataLoggingGoal> fixedGoals)
        {
            // The corrected initial values go to the backend unchanged.
            await this.goalManagementBackendRepository.UpdateInitialValuesForGoals(fixedGoals);
        }
    }
}
