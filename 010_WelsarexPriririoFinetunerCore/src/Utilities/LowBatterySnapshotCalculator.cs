/*
 * Stores program usage minutes and, in the constructor, derives minutes per hour of total usage.
 */
namespace Welsarex.Priririo.Finetuner.Core.Utilities
{
    using Dradedor.Core.Utility.Common;

    using Hardware.Processors.Opus4.DataLogging;

    internal class LowBatterySnapshotCalculator
    {
        private readonly int _progUsageMinutes;
        private readonly double _totalUsageInHourUsed;

        public int ProgUsageInMinutes => this._progUsageMinutes;

        public double TotalUsageInHourUsed => this._totalUsageInHourUsed;

        internal LowBatterySnapshotCalculator(int progUsageMinutes, double totalUsageInHoursUsed)
        {
            this._progUsageMinutes = progUsageMinutes;
            // For example, 120 minutes over 4 hours gives 30. A zero hours argument yields 0
            // instead of dividing.
            this._totalUsageInHourUsed = totalUsageInHoursUsed.Equal(0.0d) ? 0.0d : (double)this.ProgUsageInMinutes / totalUsageInHoursUsed;
        }
    }
}
