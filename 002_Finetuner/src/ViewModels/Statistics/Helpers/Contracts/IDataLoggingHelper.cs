/*
 * Helpers that scan processor usage data for one DataLoggingType and return its highest total as
 * an int and its highest average as a double.
 */
using Finetuner.Models;
using Finetuner.Models.Goal;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace Finetuner.ViewModels.Statistics.Helpers.Contracts
{
	public interface IDataLoggingHelper
	{
		int GetHighestTotalUsageOfDataLoggingType(DataLoggingType dataLoggingType, IEnumerable<ProcessorUsageData> processorsUsageData);
		double GetHighestAverageUsageOfDataLoggingType(DataLoggingType dataLoggingType, IEnumerable<ProcessorUsageData> processorsUsageData);
	}
}
