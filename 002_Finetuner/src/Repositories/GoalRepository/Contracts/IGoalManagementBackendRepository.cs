using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Models.Goal;

namespace Finetuner.Repositories.GoalRepository.Contracts
{
    public interface IGoalManagementBackendRepository
    {
        /// <summary>
        /// Get goals from Backend
        /// </summary>
        /// <param name="ownerID"></param>
        /// <returns></returns>
        Task<IEnumerable<DataLoggingGoal>> GetCurrentlySetGoalsAsync(long ownerID);

        /// <summary>
        ///  Store one goal in Backend 
        /// </summary>
        /// <param name="goal"> Goal to be stored </param>
        Task<DataLoggingGoal> StoreGoalAsync(DataLoggingGoal goal);

        /// <summary>
        /// Update some goals
        /// </summary>
        /// <param name="goalsToUpdate"> List of goals that need to be updated to the latest device time (Blocking) </param>
        /// <returns> List of updated goals </returns>
        Task<IEnumerable<DataLoggingGoal>> UpdateGoalsAsync(IEnumerable<DataLoggingGoal> goalsToUpdate);


        /// <summary>
        /// Return a list of goals set by the user.
        /// </summary>
        /// <param name="userId">ID if the user in the backend</param>
        /// <param name="isAchieved">
        /// <para>
        /// - when true, returns goals achieved</para>
        /// <para>
        /// - when false, returns failed goals</para>
        /// <para>
        /// - when null, returns goals</para>
        /// </param>
        /// <param name="fromdate"> Start date</param>
        /// <param name="toDate"> End date</param>
        /// <param name="offset"> Offset</param>
        /// <param name="count"> Number of goals returned, default value 10</param>
        /// <returns>A list of goals that were set and passed between two dates</returns>
        Task<IEnumerable<DataLoggingGoal>> GetHistroyOfGoals(long userId, bool? isAchieved, DateTime? fromdate, DateTime? toDate, int offset, int count = 10);

        /// <summary>
        /// Deactivate a list of goals
        /// </summary>
        /// <param name="goalIds">List of goals to deactivate</param>
        /// <returns>task</returns>
        Task DeactivateGoals(IEnumerable<long> goalIds);

        /// <summary>
        /// Sends the goals' initial values to the backend. IFinetunerRestApi.UpdateInitialValues
        /// takes them as id, initial value and device time tuples.
        /// </summary>
        Task UpdateInitialValuesForGoals(IEnumerable<DataLoggingGoal> enumerable);
    }
}
