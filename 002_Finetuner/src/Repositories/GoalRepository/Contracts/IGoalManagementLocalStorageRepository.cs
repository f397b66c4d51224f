using System.Collections.Generic;
using Finetuner.Models.Goal;

namespace Finetuner.Repositories.GoalRepository.Contracts
{
    public interface IGoalManagementLocalStorageRepository
    {
        /// <summary>
        /// Gets all the Goals from the local storage
        /// </summary>        
        IEnumerable<DataLoggingGoalStored> GetGoals(long ownerID);

        /// <summary>
        /// Gets a Goal return all the info about it
        /// </summary>
        /// <param name="goalId">The Id of a goal</param>
        DataLoggingGoalStored GetGoal(long goalId);

        /// <summary>
        /// Updates the information of a Goal
        /// </summary>
        /// <param name="goal">The goal to update</param>
        void UpdateGoal(DataLoggingGoalStored goal);

        /// <summary>
        /// Clears all the goals from the local storage
        /// </summary>
        void ClearGoals();

        /// <summary>
        /// Removes the goals with the given ids from local storage.
        /// </summary>
        void DeleteGoals(IEnumerable<long> goalIds);
        
        /// <summary>
        /// Writes several goals in one call. For a single goal, UpdateGoal does the same.
        /// </summary>
        void UpdateGoals(IEnumerable<DataLoggingGoalStored> goals);
    }
}
