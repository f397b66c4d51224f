/*
 * Turns a local DataLoggingType into a localized display string from AppResource or into the
 * matching backend enum value. Both switches cover the same three members and throw for any other
 * value, so a new member needs a case in each switch.
 */
using System;
using Finetuner.Models.Goal;
using Finetuner.Resource;

namespace Finetuner.Extensions.Goal
{
    public static class DataLoggingTypeExtensions
    {
        public static string ToTranslatedName(this DataLoggingType dataLoggingType)
        {
            // Each type maps to a Statistics page goal label in the current resource culture.
            switch (dataLoggingType)
            {
                case DataLoggingType.AverageUsagePerDayInHours:
                    return AppResource.StatisticsPage_Goal_Set_ProcessorUsage_txt;
                case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return AppResource.StatisticsPage_Goal_Set_SpeechInNoise_txt;
                case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return AppResource.StatisticsPage_Goal_Set_SpeechInQuiet_txt;
                default:
                    throw new ArgumentOutOfRangeException($"Data logging type not supported: {dataLoggingType}");
            }
        }

        public static Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType ToBackendType(this DataLoggingType dataLoggingType)
        {
            // Mirror of ToLocalType in the Backend namespace. The two must list the same pairs for
            // a round trip to keep the type.
            switch (dataLoggingType)
            {
                case DataLoggingType.AverageUsagePerDayInHours:
                    return Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType.AverageUsagePerDayInHours;
                case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType.SpeechInNoiseAveragePerDayInHours;
                case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return Welsarex.Asgard.Backend.Models.DTO.Goals.DataLoggingType.SpeechInQuietAveragePerDayInHours;
                default:
                    throw new ArgumentOutOfRangeException($"Data logging type not supported: {dataLoggingType}");
            }
        }
    }
}
