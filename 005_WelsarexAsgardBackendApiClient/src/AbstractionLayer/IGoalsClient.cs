using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    /// <summary>
    /// Manages a user's data-logging goals: setting, progress updates and history.
    /// </summary>
    public interface IGoalsClient
    {
        /// <summary>
        /// Sets a goal for the user.
        /// </summary>
        /// <param name="createdGoal">The created goal.</param>
        /// <returns>The created goal, or null.</returns>
        Task<DataLoggingGoal> SetGoal(DataLoggingGoal createdGoal);

        /// <summary>
        /// Gets active goals for the specified user.
        /// </summary>
        /// <param name="userId">The user to get active goals for.</param>
        /// <returns>Active goals.</returns>
        Task<IEnumerable<DataLoggingGoal>> GetActiveGoals(long userId);

        /// <summary>
        /// Updates the goals achievements.
        /// </summary>
        /// <param name="achivementLevels">The updated achievement levels where key is the goal id.</param>
        /// <returns>True for success.</returns>
        Task<bool> UpdateAchievements(Dictionary<long, LevelOfAchivement> achivementLevels);

        /// <summary>
        /// Updates the goals initial values.
        /// </summary>
        /// <param name="updatedValues">The updated goal values, along with their new initial value and progress start.</param>
        /// <returns>True for success.</returns>
        Task<bool> UpdateInitialValues(List<(long goalId, int updatedTrailingValue, System.DateTime updatedProgressStart)> updatedValues);

        /// <summary>
        /// Gets the goal history
        /// </summary>
        /// <param name="userId">The user to get the goal history for.</param>
        /// <param name="isAchieved"> The achieve state to filter goals with.</param>
        /// <param name="from">The start of the goals end date.</param>
        /// <param name="to">The end of the goals end date.</param>
        /// <param name="count">The amount of goals to show per page.</param>
        /// <param name="offset">THe offset to include in the query.</param>
        /// <returns>A collection of goals that matches the parameters.</returns>
        Task<IEnumerable<DataLoggingGoal>> GetGoalHistory(
            long userId,
            bool? isAchieved = null,
            System.DateTime? from = null,
            System.DateTime? to = null,
            int count = 50,
            int offset = 1);

        /// <summary>
        /// Deactivates every goal id listed.
        /// </summary>
        Task<bool> DeactivateGoals(IEnumerable<long> goalIds);
    }
}
