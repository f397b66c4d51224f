/*
 * Immutable summary of processor usage: cumulative minutes, overall and split into speech in quiet
 * and speech in noise, plus the matching per-day averages in hours. The constructor stores each
 * value as given, without checking ranges or that minutes and averages agree, so callers must
 * supply consistent figures.
 */
namespace Finetuner.Models
{
    public class ProcessorUsageData
    {
        public ProcessorUsageData(int totalUsageMinutes,
            int usageSpeechQuietMinutes,
            int usageSpeechNoiseMinutes,
            double averageUsagePerDayInHours,
            double speechInQuietAveragePerDayInHours,
            double speechInNoiseAveragePerDayInHours)
        {
            TotalUsageMinutes = totalUsageMinutes;
            UsageSpeechQuietMinutes = usageSpeechQuietMinutes;
            UsageSpeechNoiseMinutes = usageSpeechNoiseMinutes;
            AverageUsagePerDayInHours = averageUsagePerDayInHours;
            SpeechInQuietAveragePerDayInHours = speechInQuietAveragePerDayInHours;
            SpeechInNoiseAveragePerDayInHours = speechInNoiseAveragePerDayInHours;
        }

        public int TotalUsageMinutes { get; }
        public int UsageSpeechQuietMinutes { get; }
        public int UsageSpeechNoiseMinutes { get; }
        public double AverageUsagePerDayInHours { get; }
        public double SpeechInQuietAveragePerDayInHours { get; }
        public double SpeechInNoiseAveragePerDayInHours { get; }
    }
}
