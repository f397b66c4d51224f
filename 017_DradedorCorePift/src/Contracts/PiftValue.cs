/*
 * Holds one measured reading together with its setup and decoding details. RawVoltage is fixed at
 * construction, while Voltage and NonLinear stay null until AdjustVoltage and SetNonLinearity are
 * called, in that order.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;


namespace Dradedor.Core.Pift.Contracts
{
    public class PiftValue
    {
        public PiftValue(double? voltage, PiftSingleVoltageSetup measurement, int rawValue,
            bool? wasSaturated, byte selectLoadStimulationBurst, int? successOfDecoding,
            Optional<byte[]> stat)
        {
            RawVoltage = voltage;
            WasSaturated = wasSaturated;
            NonLinear = null;
            Voltage = null;
            Measurement = measurement;
            RawValue = rawValue;
            SelectLoadStimulationBurst = selectLoadStimulationBurst;
            SuccessOfDecoding = successOfDecoding;
            Stat = stat;
        }

        public PiftSingleVoltageSetup Measurement { get; }
        public int RawValue { get; }
        public double? RawVoltage { get; }
        public double? Voltage { get; private set; }
        public bool? WasSaturated { get; private set; }
        public bool? NonLinear { get; private set; }
        public byte SelectLoadStimulationBurst { get; }
        public int? SuccessOfDecoding { get; }
        public Optional<byte[]> Stat { get; }

        /// <summary>
        /// The threshold is 90 percent of the level: with a level of 5.0, readings of 4.5 and above
        /// count as saturated. A null reading counts as not saturated.
        /// </summary>
        public bool CheckForSaturation(double saturationLevel)
        {
            WasSaturated = RawVoltage >= saturationLevel * 0.9;
            return WasSaturated.Value;
        }

        /// <summary>
        /// Both overloads leave Voltage null when a needed input is null and clamp negative results
        /// to 0; for example, a raw 0.3 minus an offset of 0.5 gives 0.
        /// </summary>
        internal void AdjustVoltage(ImplantCalibrationData calibrationData, bool maxRange)
        {
            Voltage = RawVoltage != null
                ? Math.Max(calibrationData.CalculateOffsetAdjustedValue(RawVoltage.Value, maxRange), 0)
                : (double?) null;
        }

        internal void AdjustVoltage(double? offsetCorrection)
        {
            Voltage = RawVoltage != null && offsetCorrection != null
                ? Math.Max(RawVoltage.Value - offsetCorrection.Value, 0)
                : (double?) null;
        }

        /// <summary>
        /// A null on either side yields false. A Voltage of 9.5 against a limit of 9.0 yields true.
        /// </summary>
        internal void SetNonLinearity(double? uLinLimit)
        {
            NonLinear = Voltage > uLinLimit;
        }
    }
}
