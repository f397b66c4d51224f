/*
 * Immutable snapshot of implant identity, coil type, load voltages and oscillator frequency. One
 * constructor takes every value as given; the other copies an existing snapshot but recomputes
 * both voltage offsets from its measured voltages and the calibration's max-range slope and
 * offset, discarding the offsets the source held.
 */
namespace Dradedor.Core.Pift
{
    public class PiftImplantVoltageInfo
    {
        public PiftImplantVoltageInfo(
            System.Type coilType,
            long implantFuseID,
            long implantID,
            long usedImplantID,
            double highLoadVoltage,
            double highLoadVoltageOffset,
            long highLoadImplantID,
            double lowLoadVoltage,
            double lowLoadVoltageOffset,
            long lowLoadImplantID,
            double implantOscillatorFrequency)
        {
            CoilType = coilType;
            ImplantFuseID = implantFuseID;
            ImplantID = implantID;
            UsedImplantID = usedImplantID;
            HighLoadVoltage = highLoadVoltage;
            HighLoadVoltageOffset = highLoadVoltageOffset;
            HighLoadImplantID = highLoadImplantID;
            LowLoadVoltage = lowLoadVoltage;
            LowLoadVoltageOffset = lowLoadVoltageOffset;
            LowLoadImplantID = lowLoadImplantID;
            ImplantOscillatorFrequency = implantOscillatorFrequency;
        }

        /// <summary>
        /// The source and the calibration must not be null, since both are dereferenced directly.
        /// </summary>
        public PiftImplantVoltageInfo(PiftImplantVoltageInfo piftImplantVoltageInfo, ImplantCalibrationData implantCalibrationData)
        {
            CoilType = piftImplantVoltageInfo.CoilType;
            ImplantFuseID = piftImplantVoltageInfo.ImplantFuseID;
            ImplantID = piftImplantVoltageInfo.ImplantID;
            UsedImplantID = piftImplantVoltageInfo.UsedImplantID;
            HighLoadVoltage = piftImplantVoltageInfo.HighLoadVoltage;
            HighLoadImplantID = piftImplantVoltageInfo.HighLoadImplantID;
            LowLoadVoltage = piftImplantVoltageInfo.LowLoadVoltage;
            LowLoadImplantID = piftImplantVoltageInfo.LowLoadImplantID;
            ImplantOscillatorFrequency = piftImplantVoltageInfo.ImplantOscillatorFrequency;

            // Each offset is the gap between a measured voltage and that voltage mapped through
            // the max-range line: V - (V * slope + offset). Example: V 2.0, slope 0.9, offset 0.1
            // gives 2.0 - 1.9 = 0.1; a slope of 1 and an offset of 0 give 0.
            LowLoadVoltageOffset = piftImplantVoltageInfo.LowLoadVoltage - ((piftImplantVoltageInfo.LowLoadVoltage *
                implantCalibrationData.PiftSlopeAtMaxRange) +
                implantCalibrationData.PiftOffsetAtMaxRange);

            // The same formula applied to the high-load voltage.
            HighLoadVoltageOffset = piftImplantVoltageInfo.HighLoadVoltage - ((piftImplantVoltageInfo.HighLoadVoltage *
                implantCalibrationData.PiftSlopeAtMaxRange) +
                implantCalibrationData.PiftOffsetAtMaxRange);
        }

        public System.Type CoilType { get; }

        public long ImplantFuseID { get; }

        public long ImplantID { get; }

        public long UsedImplantID { get; }

        public double HighLoadVoltage { get; }

        public double HighLoadVoltageOffset { get; }

        public long HighLoadImplantID { get; }

        public double LowLoadVoltage { get; }

        public double LowLoadVoltageOffset { get; }

        public long LowLoadImplantID { get; }

        public double ImplantOscillatorFrequency { get; }
    }
}
