/*
 * Maps the backend data-logging type enum onto the local enum, one case for each of the three
 * supported values.
 */
using System;
using Finetuner.Models.Goal;

namespace Finetuner.Extensions.Goal.Backend
{
    public static class BackendDataLoggingTypeExtensions
    {
        public static DataLoggingType ToLocalType(this Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType backendGoalType)
        {
            switch (backendGoalType)
            {
                case Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType.AverageUsagePerDayInHours:
                    return DataLoggingType.AverageUsagePerDayInHours;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return DataLoggingType.SpeechInNoiseAveragePerDayInHours;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return DataLoggingType.SpeechInQuietAveragePerDayInHours;
                // A backend value with no local counterpart throws ArgumentOutOfRangeException
                // instead of falling back to a default, so a new backend member needs its own case
                // here.
                default:
                    throw new ArgumentOutOfRangeException($"Data logging type not supported: {backendGoalType}");
            }
        }
    }
}
