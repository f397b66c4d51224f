using Dradedor.Core.Fitting.HardwareDescriptions;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.HardwareData
{
    /// <summary>
    /// Limits a hardware set puts on a map; every supported processor analyses 100 Hz to 8500 Hz.
    /// </summary>
    public class HardwareSetData
    {
        private readonly HardwareDescription hardwareDescription;

        public HardwareSetData(HardwareDescription hardwareDescription)
        {
            this.hardwareDescription = hardwareDescription;
        }

        public double MinimumLowerFrequency() => 100.0;

        public double MaximumUpperFrequency() => 8500.0;
    }
}
