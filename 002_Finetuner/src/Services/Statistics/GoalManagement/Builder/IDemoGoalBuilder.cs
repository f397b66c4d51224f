/*
 * Fluent builder contract for DataLoggingGoal: each With method returns the builder so calls
 * chain, and Build produces the goal.
 */
using System;
using Finetuner.Models.Goal;

namespace Finetuner.Services.Statistics.GoalManagement.Builder
{
	public interface IDemoGoalBuilder
	{
		IDemoGoalBuilder WithId(long id);
		IDemoGoalBuilder WithType(DataLoggingType type);
		IDemoGoalBuilder WithCreationDate(DateTime date);
		/// <summary>
		/// An achievement takes both a level and the date it applies to.
		/// </summary>
		IDemoGoalBuilder WithAchievement(LevelOfAchivement achievementLevel, DateTime date);
		IDemoGoalBuilder WithIsActive(bool isActive);
		IDemoGoalBuilder WithTargetAverageValueHoursPerDay(double targetAverageValueHoursPerDay);
		/// <summary>
		/// The initial value is in minutes while the target and current averages are in hours, so
		/// callers must convert.
		/// </summary>
		IDemoGoalBuilder WithInitialValueInMinutes(int initialValueInMinutes);
		IDemoGoalBuilder WithCurrentAverageUsageInHours(double currentAverageUsageInHours);

		DataLoggingGoal Build();
	}
}
