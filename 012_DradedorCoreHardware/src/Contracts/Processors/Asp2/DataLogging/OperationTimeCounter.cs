/*
 * Turns a count of logged intervals into minutes, average hours per day capped at 24 and, when a
 * total is given, the count's fraction of that total.
 */
using Dradedor.Core.Utility.Common;
using System;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class OperationTimeCounter
    {
        /// <summary>
        /// Minutes is Count multiplied by this value.
        /// </summary>
        private const int dataLoggingIntervalMinutes = 8;
        private const int minutesPerHour = 60;

        public int Count { get; }
        public int? Total { get; }
        public double AverageHoursPerDay { get; }

        internal OperationTimeCounter(int count, int? total, double loggingDurationDays)
        {
            Count = count;
            Total = total;
            // Example: a Count of 90 gives 720 minutes, and over 2 days that is 720 / 120 = 6
            // hours per day. A zero duration gives 0, and any result above 24 is clamped to 24.
            AverageHoursPerDay = new FloatComparer(0.000001).Equal(loggingDurationDays, 0.0) ? 0.0 : Math.Min(Minutes / (loggingDurationDays * minutesPerHour), 24.0);
        }

        public int Minutes => Count * dataLoggingIntervalMinutes;

        public double? Percent
        {
            get
            {
                // Null when no total was given and 0.0 for a total of 0; otherwise a fraction such
                // as 0.25, not a value multiplied by 100.
                return Total.HasValue ? (Total.Value == 0 ? 0.0 : (double)Count / Total.Value) : (double?)null;
            }
        }
    }
}
