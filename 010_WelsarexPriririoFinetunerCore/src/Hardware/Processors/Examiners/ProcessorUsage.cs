using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Examiners
{
    /// <summary>
    /// Minutes counted by the data logging over the days the configuration was worn.
    /// </summary>
    internal class ProcessorUsage
    {
        public ProcessorUsage(int totalMinutes, double daysWorn)
        {
            TotalMinutes = totalMinutes;
            UsageMinutes = (int)Math.Round(totalMinutes / daysWorn);
        }

        public int TotalMinutes { get; }

        /// <summary>Average minutes per day.</summary>
        public int UsageMinutes { get; }

        public double AverageUsagePerDayInHours => UsageMinutes / 60.0;
    }

    /// <summary>
    /// Events counted by the data logging, as an average per day worn.
    /// </summary>
    internal class ProcessorEventRate
    {
        public ProcessorEventRate(int events, double daysWorn)
        {
            ValuePerDay = events / daysWorn;
        }

        public double ValuePerDay { get; }
    }
}
