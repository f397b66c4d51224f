/*
 * Finds the largest value of one chosen usage metric across a set of processor usage records. One
 * public method works on cumulative totals in whole minutes, the other on per-day averages in
 * hours. Each maps every record to the chosen metric through its private selector switch, skips
 * null records and keeps a running maximum that starts at -1. Empty input throws an
 * ArgumentNullException, and so does a run that leaves the maximum at -1, such as one where every
 * record is null.
 */
using Finetuner.Models;
using Finetuner.Models.Goal;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;
using Welsarex.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.ViewModels.Statistics.Helpers
{
    public class DataLoggingHelper : Service, IDataLoggingHelper
    {
        public int GetHighestTotalUsageOfDataLoggingType(DataLoggingType dataLoggingType,
                                                         IEnumerable<ProcessorUsageData> processorsUsageData)
        {
            // The sequence is enumerated here by Any and again by the loop below, so a lazily
            // built sequence runs twice.
            if (!processorsUsageData.Any())
                throw new ArgumentNullException($"No logging data available.");

            // -1 is below any real minute count, so even a zero total replaces it. For example,
            // records with 90 and 240 minutes plus a null give 240.
            var totalUsageOfLoggingType = -1;
            foreach (var loggingData in processorsUsageData)
            {
                if (loggingData == null)
                {
                    // for some reason the creation of pairs of usage day sometimes has an invalid pair
                    continue;
                }

                var usageInMinutes = GetTotalUsageOfDataLoggingType(loggingData, dataLoggingType);
                if (usageInMinutes > totalUsageOfLoggingType)
                    totalUsageOfLoggingType = usageInMinutes;
            }

            if (totalUsageOfLoggingType == -1)
                throw new ArgumentNullException($"No logging data entry found that matches the specified type.");

            return totalUsageOfLoggingType;
        }

        /// <summary>
        /// Maps a record to its cumulative minute counter for the metric. An unsupported type
        /// throws ArgumentOutOfRangeException, which ends the whole search.
        /// </summary>
        private int GetTotalUsageOfDataLoggingType(ProcessorUsageData usageData,
                                                   DataLoggingType targetDataType)
        {
            switch (targetDataType)
            {
                case DataLoggingType.AverageUsagePerDayInHours:
                    return usageData.TotalUsageMinutes;

                case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return usageData.UsageSpeechNoiseMinutes;

                case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return usageData.UsageSpeechQuietMinutes;
                
                default:
                    throw new ArgumentOutOfRangeException($"Target data type not supported: {targetDataType}");
            }
        }

        public double GetHighestAverageUsageOfDataLoggingType(DataLoggingType dataLoggingType,
                                                              IEnumerable<ProcessorUsageData> processorsUsageData)
        {
            if (!processorsUsageData.Any())
                throw new ArgumentNullException($"No logging data available.");

            // Uses the same -1 sentinel as the minute version, compared exactly below. For
            // example, averages of 1.5 and 3.2 hours give 3.2.
            var averageUsageOfLoggingType = -1d;
            foreach (var loggingData in processorsUsageData)
            {
                if (loggingData == null)
                {
                    // for some reason the creation of pairs of usage day sometimes has an invalid pair
                    continue;
                }

                var usageInHours = GetAverageUsageOfDataLoggingType(loggingData, dataLoggingType);
                if (usageInHours > averageUsageOfLoggingType)
                    averageUsageOfLoggingType = usageInHours;
            }

            if (averageUsageOfLoggingType == -1)
                throw new ArgumentNullException($"No logging data entry found that matches the specified type.");

            return averageUsageOfLoggingType;
        }

        /// <summary>
        /// Reads the per-day hour average for the metric rather than a total. Unsupported types
        /// throw, as in the minute selector.
        /// </summary>
        private double GetAverageUsageOfDataLoggingType(ProcessorUsageData usageData,
                                                        DataLoggingType targetDataType)
        {
            switch (targetDataType)
            {
                case DataLoggingType.AverageUsagePerDayInHours:
                    return usageData.AverageUsagePerDayInHours;
                
                case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return usageData.SpeechInNoiseAveragePerDayInHours;
                
                case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return usageData.SpeechInQuietAveragePerDayInHours;
                
                default:
                    throw new ArgumentOutOfRangeException($"Target data type not supported: {targetDataType}");
            }
        }
    }
}
