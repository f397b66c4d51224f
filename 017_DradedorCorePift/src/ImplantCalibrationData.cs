/*
 * Bundles an implant's calibration: a raw byte block, per-current-source limits, and an offset and
 * slope for each of two ranges, all fixed at construction; the arrays are kept as the caller's own
 * references.
 */
namespace Dradedor.Core.Pift
{
    public class ImplantCalibrationData
    {
        public ImplantCalibrationData(
            byte[] binaryCalibrationData,
            CurrentSourceCalibrationData[] currentSources,
            double piftOffsetAtMaxRange,
            double piftOffsetAtMinRange,
            double piftSlopeAtMaxRange,
            double piftSlopeAtMinRange)
        {
            BinaryCalibrationData = binaryCalibrationData;
            CurrentSources = currentSources;
            PiftOffsetAtMaxRange = piftOffsetAtMaxRange;
            PiftOffsetAtMinRange = piftOffsetAtMinRange;
            PiftSlopeAtMaxRange = piftSlopeAtMaxRange;
            PiftSlopeAtMinRange = piftSlopeAtMinRange;
        }

        public byte[] BinaryCalibrationData { get; }

        public CurrentSourceCalibrationData[] CurrentSources { get; }

        public double PiftOffsetAtMaxRange { get; }

        public double PiftOffsetAtMinRange { get; }

        public double PiftSlopeAtMaxRange { get; }

        public double PiftSlopeAtMinRange { get; }

        /// <summary>
        /// Inverts the linear calibration for the chosen range as (voltage - offset) / slope.
        /// Example: voltage 1.1, offset 0.1, slope 0.5 gives 2.0. A zero slope yields infinity or
        /// NaN rather than an exception.
        /// </summary>
        internal double CalculateOffsetAdjustedValue(double voltage, bool maxRange)
        {
            return maxRange ? (voltage - PiftOffsetAtMaxRange) / PiftSlopeAtMaxRange : (voltage - PiftOffsetAtMinRange) / PiftSlopeAtMinRange;
        }
    }
}
