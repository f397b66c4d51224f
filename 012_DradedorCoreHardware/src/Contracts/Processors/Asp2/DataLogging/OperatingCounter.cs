/*
 * Holds an event count and its average per day over the logging duration; only code in this
 * assembly can create one.
 */
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class OperatingCounter
    {
        public int Count { get; }
        public double AveragePerDay { get; }

        internal OperatingCounter(int count, double loggingDurationDays)
        {
            Count = count;
            // When FloatComparer with tolerance 0.000001 treats the duration as zero, the average
            // is 0 rather than the result of a division; for example, 30 events over 7.5 days
            // gives 4.0.
            AveragePerDay = new FloatComparer(0.000001).Equal(loggingDurationDays, 0.0) ? 0.0 : (double)Count / loggingDurationDays;
        }
    }
}
