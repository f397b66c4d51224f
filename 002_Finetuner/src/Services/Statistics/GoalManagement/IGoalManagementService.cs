/*
 * Asynchronous contract for data-logging goals: reading active goals and filtered history, setting
 * an active goal, and updating achievements, deactivations and initial values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Models.Goal;

namespace Finetuner.Services.Statistics.GoalManagement
{
    public interface IGoalManagementService
	{
		Task<IEnumerable<DataLoggingGoal>> GetActiveGoalsAsync(long ownerID);
		/// <summary>
		/// The target value is a double, while the initial entry value is in whole minutes.
		/// </summary>
		Task SetActiveGoalAsync(
			long ownerId,
			DataLoggingType targetedDataType,
			double targetGoalValue,
			int dataLoggingEntryInitialValueInMinutes);
		/// <summary>
		/// isAchieved and both dates are nullable; offset together with count, which defaults to
		/// 10, pages the history.
		/// </summary>
		Task<IEnumerable<DataLoggingGoal>> GetHistoryOfGoalsAsync(long userId, bool? isAchieved, DateTime? fromdate, DateTime? toDate, int offset, int count = 10);
		Task UpdateAchievementsAsync(IEnumerable<DataLoggingGoal> goalsWithNewAchievements);
		Task DeactivateGoalsAsync(IEnumerable<long> goalIds);
		Task UpdateInitialValuesForGoalsAsync(IEnumerable<DataLoggingGoal> fixedGoals);
	}
}
