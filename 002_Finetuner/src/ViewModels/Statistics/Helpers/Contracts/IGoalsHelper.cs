/*
 * Given usage data and goals, returns a named tuple of three goal sets: updated active goals,
 * goals with new achievements, and goals to deactivate.
 */
using System.Collections.Generic;
using Finetuner.Models;
using Finetuner.Models.Goal;

namespace Finetuner.ViewModels.Statistics.Helpers.Contracts
{
	public interface IGoalsHelper
	{
		(IEnumerable<DataLoggingGoal> updatedActiveGoals,
			IEnumerable<DataLoggingGoal> goalsWithNewAchievements,
			IEnumerable<DataLoggingGoal> goalsToDeactivate)
			UpdateAverageUsageAndAchivements(IEnumerable<ProcessorUsageData> processorsUsageData, IEnumerable<DataLoggingGoal> goalsToUpdate);
	}
}
