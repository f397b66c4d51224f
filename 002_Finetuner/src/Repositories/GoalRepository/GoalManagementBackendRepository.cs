/*
 * Wraps the goal endpoints of the injected REST API: each method runs its call through
 * TryAndHandleRemoteRequest, reads the returned pair, and throws GeneralException built from the
 * second item's title and description when the first item is null. Results are cast with "as", so
 * a first item of another type comes back as null instead of throwing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Models;
using Finetuner.Repositories.GoalRepository.Contracts;
using Finetuner.Services.DataStorage;
using Welsarex.Core;
using System;
using Finetuner.Models.Goal;
using Finetuner.Services.Analytics;

namespace Finetuner.Repositories.GoalRepository
{
    public class GoalManagementBackendRepository : Service, IGoalManagementBackendRepository
    {
        private readonly IFinetunerRestApi restService;

        public GoalManagementBackendRepository(IFinetunerRestApi restService)
        {
            this.restService = restService;
        }

        /// <summary>
        /// Returns the owner's active goals as the backend reports them.
        /// </summary>
        public async Task<IEnumerable<DataLoggingGoal>> GetCurrentlySetGoalsAsync(long ownerID)
        {
            var result = await restService.TryAndHandleRemoteRequest(
                       async () => await restService.GetActiveGoals(ownerID));

            if (result.Item1 == null)
            {
                throw new GeneralException(result.Item2.Title, result.Item2.Description);
            }

            return result.Item1 as IEnumerable<DataLoggingGoal>;
        }

        /// <summary>
        /// Returns the goal the backend sends back after storing, not the instance passed in.
        /// </summary>
        public async Task<DataLoggingGoal> StoreGoalAsync(DataLoggingGoal goal)
        {
            var result = await restService.TryAndHandleRemoteRequest(
                        async () => await restService.SetGoal(goal));

            if (result.Item1 == null)
            {
                throw new GeneralException(result.Item2.Title, result.Item2.Description);
            }

            return result.Item1 as DataLoggingGoal;
        }

        /// <summary>
        /// Sends all goals in one UpdateAchievements call and returns the backend's list.
        /// </summary>
        public async Task<IEnumerable<DataLoggingGoal>> UpdateGoalsAsync(IEnumerable<DataLoggingGoal> goalsToUpdate)
        {
            var result = await restService.TryAndHandleRemoteRequest(
            async () => await restService.UpdateAchievements(goalsToUpdate));

            if (result.Item1 == null)
            {
                throw new GeneralException(result.Item2.Title, result.Item2.Description);
            }

            return result.Item1 as IEnumerable<DataLoggingGoal>;
        }

        /// <summary>
        /// Pages through goal history; null filters are passed through unchanged, and count
        /// (default 10) precedes offset in the call, matching GetAllGoalsHistory's parameter order.
        /// </summary>
        public async Task<IEnumerable<DataLoggingGoal>> GetHistroyOfGoals(long userId, bool? isAchieved, DateTime? fromdate, DateTime? toDate, int offset, int count = 10)
        {
            var result = await restService.TryAndHandleRemoteRequest(
                         async () => await restService.GetAllGoalsHistory(userId, isAchieved, fromdate, toDate, count, offset));

            if (result.Item1 == null)
            {
                throw new GeneralException(result.Item2.Title, result.Item2.Description);
            }

            return result.Item1 as IEnumerable<DataLoggingGoal>;
        }

        /// <summary>
        /// No value is returned; only a null first item is treated as failure.
        /// </summary>
        public async Task DeactivateGoals(IEnumerable<long> goalIds)
        {
            var result = await restService.TryAndHandleRemoteRequest(
                         async () => await restService.DeactivateGoals(goalIds));

            if (result.Item1 == null)
            {
                throw new GeneralException(result.Item2.Title, result.Item2.Description);
            }
        }

        /// <summary>
        /// Sends only id, initial minutes and update date per goal, so the backend receives no
        /// other goal fields from this call.
        /// </summary>
        public async Task UpdateInitialValuesForGoals(IEnumerable<DataLoggingGoal> goalsToUpdate)
        {
            var dataToUpdate = new List<(long goalId, int initialValueInMinutes, DateTime initialValueUpdatedDate)>();

            foreach (var goal in goalsToUpdate)
            {
                dataToUpdate.Add((goal.Id, goal.InitialValueInMinutes, goal.InitialValueUpdatedDate));
            }

            var result = await restService.TryAndHandleRemoteRequest(
                       async () => await restService.UpdateInitialValues(dataToUpdate));

            if (result.Item1 == null)
            {
                throw new GeneralException(result.Item2.Title, result.Item2.Description);
            }
        }
    }
}
