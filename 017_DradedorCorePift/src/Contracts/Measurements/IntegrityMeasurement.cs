/*
 * Runs ten groups of voltage setups through a MeasurementPipe and turns the readings into
 * per-channel offsets, a Umax value with a linearity limit, and a pass or fail state for each of
 * 16 channels. Measure must run before Evaluate, because Measure fills the setupGroups and
 * measurementResults fields that Evaluate reads by fixed group index. Evaluate first checks that
 * the internal channels returned readings. It then derives offsets and corrected voltages, and
 * finally grades each channel by the spread of its four corrected voltages. The public constructor
 * only restores values that were already evaluated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Measurements;

namespace Dradedor.Core.Pift.Contracts.Measurements
{
    public class IntegrityMeasurement
    {
        /// <summary>
        /// Number of channels graded. Channels 9, 11, 13 and 15 are the internal ones, and channel
        /// 15 is also paired with the other channels in the offset setup groups.
        /// </summary>
        private const int ChannelCount = 16;

        private readonly MeasurementPipe pipe;
        private readonly ImplantCalibrationData calibrationData;
        private readonly ImplantInfo foundImplant;
        /// <summary>
        /// Both lists are set by Measure. Evaluate requires one result list per setup group, with
        /// one result per setup, in the same order, and throws if the counts differ.
        /// </summary>
        private IList<IList<PiftSingleVoltageSetup>> setupGroups;
        private IList<IList<PiftValue>> measurementResults;
        /// <summary>
        /// Indices of the internal channels. A deviation on one of them aborts Evaluate with an
        /// exception, while any other channel is only marked Fail.
        /// </summary>
        private const int channelIndex9 = 9;
        private const int channelIndex11 = 11;
        private const int channelIndex13 = 13;
        private const int channelIndex15 = 15;

        public PiftIntegrityState[] IntegrityState { get; } = new PiftIntegrityState[ChannelCount];
        /// <summary>
        /// 54 slots, holding the raw readings of groups 0 to 3 in order: 15 + 12 + 15 + 12 entries.
        /// </summary>
        public double?[] VoltageOffsets { get; } = new double?[54];
        /// <summary>
        /// Slots 0 to 14 hold raw readings from group 0 (diagonal) and group 2 (off-diagonal). Slot
        /// 15 instead holds the mean of groups 1 and 3.
        /// </summary>
        public double?[] OffsetVectorDiagonal { get; } = new double?[ChannelCount];
        public double?[] OffsetVectorOffDiagonal { get; } = new double?[ChannelCount];
        /// <summary>
        /// Corrected voltages per channel, one array for each of groups 6 to 9. Each channel's four
        /// values are compared against each other for spread.
        /// </summary>
        public double?[] CurrentSourceIntegrity1Voltages { get; } = new double?[ChannelCount];
        public double?[] CurrentSourceIntegrity2Voltages { get; } = new double?[ChannelCount];
        public double?[] CurrentSourceIntegrity3Voltages { get; } = new double?[ChannelCount];
        public double?[] CurrentSourceIntegrity4Voltages { get; } = new double?[ChannelCount];
        /// <summary>
        /// Taken from group 5, while UMaxOffset comes from group 4.
        /// </summary>
        public double? UMax { get; private set; }
        public double? UMaxOffset { get; private set; }
        public double? ULinLimit { get; private set; }

        /// <summary>
        /// Only this constructor sets the pipe, calibration data and implant that Measure and
        /// Evaluate use. A null calibrationData makes Evaluate subtract the measured offsets
        /// instead.
        /// </summary>
        internal IntegrityMeasurement(MeasurementPipe pipe, ImplantCalibrationData calibrationData, ImplantInfo foundImplant)
        {
            this.pipe = pipe;
            this.calibrationData = calibrationData;
            this.foundImplant = foundImplant;
        }

		/// <summary>
		/// The given arrays replace the default arrays as they are, without copying, so their
		/// lengths are whatever the caller passed. Pipe, calibration data and implant stay null, so
		/// Measure and Evaluate would hit null references on such an instance.
		/// </summary>
		public IntegrityMeasurement(bool calibrationDataUsed, 
			double?[] currentSourceIntegrity1Voltages, 
			double?[] currentSourceIntegrity2Voltages,
			double?[] currentSourceIntegrity3Voltages, 
			double?[] currentSourceIntegrity4Voltages, 
			double? uMax, 
			double? uMaxOffset,
			double?[] offsetVectorDiagonal, 
			double?[] offsetVectorOffDiagonal, 
			PiftIntegrityState[] integrityStatus, 
			double?[] voltageOffsets, 
			double? uLinLimit)
		{
			CurrentSourceIntegrity1Voltages = currentSourceIntegrity1Voltages;
			CurrentSourceIntegrity2Voltages = currentSourceIntegrity2Voltages;
			CurrentSourceIntegrity3Voltages = currentSourceIntegrity3Voltages;
			CurrentSourceIntegrity4Voltages = currentSourceIntegrity4Voltages;
			UMax = uMax;
			UMaxOffset = uMaxOffset;
			OffsetVectorDiagonal = offsetVectorDiagonal;
			OffsetVectorOffDiagonal = offsetVectorOffDiagonal;
			IntegrityState = integrityStatus;
			ULinLimit = uLinLimit;
			VoltageOffsets = voltageOffsets;
		}

        /// <summary>
        /// Sends all ten groups to the pipe in one call and keeps both lists for Evaluate. The
        /// result list is expected to mirror the groups index by index.
        /// </summary>
        internal void Measure()
        {
            setupGroups = CreateMeasureIntegritySetupGroups();
            measurementResults = pipe.Measure(setupGroups, true);
        }

        /// <summary>
        /// The coupling check runs first, so a run with missing internal readings stops with a
        /// coupling event before any offsets are derived. The check returns only Ok, Weak or Poor,
        /// and the last two throw. EvaluateIntegrityData must come before the grading step, because
        /// it fills the four current source arrays that the grading reads.
        /// </summary>
        internal void Evaluate()
        {
            var couplingCheckResult = EvaluateInternalCouplingStatus();
            if (couplingCheckResult != PiftCouplingState.Ok)
            {
                if (couplingCheckResult == PiftCouplingState.Weak)
                {
                    Trace.WriteLine($"Integrity check failed, coupling state was: {couplingCheckResult}");
                    throw new PiftException($"Integrity check failed, coupling state was: {couplingCheckResult}", PiftEventType.CouplingWeak);
                }
                if (couplingCheckResult == PiftCouplingState.Poor)
                {
                    Trace.WriteLine($"Integrity check failed, coupling state was: {couplingCheckResult}");
                    throw new PiftException($"Integrity check failed, coupling state was: {couplingCheckResult}", PiftEventType.CouplingPoor);
                }
            }

            EvaluateIntegrityData();
            EvaluateCurrentSourceIntegrityStatus();
        }

        /// <summary>
        /// Returns null when no values are given or when any value is null, otherwise the largest
        /// value; for example (1.0, null, 2.0) gives null.
        /// </summary>
        [CanBeNull]
        private double? Max(params double?[] values)
        {
            if (values.Length == 0)
                return null;

            var result = values[0];
            foreach (var value in values)
            {
                if (value == null) return null;
                result = Math.Max(result.Value, value.Value);
            }
            return result;
        }

        /// <summary>
        /// Follows the same null rules as Max but keeps the smallest value.
        /// </summary>
        [CanBeNull]
        private double? Min(params double?[] values)
        {
            if (values.Length == 0)
                return null;

            var result = values[0];
            foreach (var value in values)
            {
                if (value == null) return null;
                result = Math.Min(result.Value, value.Value);
            }
            return result;
        }

        /// <summary>
        /// A channel fails when its smallest voltage lies more than 25 percent below its largest.
        /// With 1.0, 0.9, 0.8 and 0.7, the test gives 1 - 0.7 / 1.0 = 0.3, which fails. A smallest
        /// value of 0.8 gives 0.2, which passes.
        /// </summary>
        private void EvaluateCurrentSourceIntegrityStatus()
        {
            for (int index = 0; index < ChannelCount; index++)
            {
                var maxVal = Max(CurrentSourceIntegrity1Voltages[index],
                    CurrentSourceIntegrity2Voltages[index],
                    CurrentSourceIntegrity3Voltages[index],
                    CurrentSourceIntegrity4Voltages[index]);
                var minVal = Min(CurrentSourceIntegrity1Voltages[index],
                    CurrentSourceIntegrity2Voltages[index],
                    CurrentSourceIntegrity3Voltages[index],
                    CurrentSourceIntegrity4Voltages[index]);

                if (maxVal < 0 || 1.0 - (minVal / maxVal) > 0.25)
                {
                    // An internal failure throws at once, so the loop ends and the higher channels
                    // keep the states they had before.
                    if (IsInternal(index))
                    {
                        Trace.WriteLine("Integrity check failed, internal integrity state deviated too much. (IntegrityMeasurement)");
                        throw new PiftException("Integrity check failed, internal integrity state deviated too much. (IntegrityMeasurement)", PiftEventType.IntegrityFailed);
                    }
                    else
                    {
                        IntegrityState[index] = PiftIntegrityState.Fail;
                    }
                }
                else
                {
                    IntegrityState[index] = PiftIntegrityState.Ok;
                }
            }
        }

        private bool IsInternal(int index)
        {
            return index == channelIndex9 ||
                   index == channelIndex11 ||
                   index == channelIndex13 ||
                   index == channelIndex15;
        }

        /// <summary>
        /// Returns Poor when all 20 internal readings are missing, Weak when at least one but not
        /// all of them are missing, and Ok when none is missing.
        /// </summary>
        private PiftCouplingState EvaluateInternalCouplingStatus()
        {
            int failureCount = 0;

            // Counts missing readings on the internal channels. The total is 1 for the Umax
            // reading, plus 3 for group 0 on channels 9, 11 and 13, plus 4 channels times 4 groups
            // (6 to 9). That gives 20, the count meaning no reading came back at all.
            if (measurementResults[5][0].RawVoltage == null)
            {
                failureCount++;
            }

            for (int chan = 0; chan < ChannelCount; chan++)
            {
                if (IsInternal(chan))
                {
                    // Group 0 holds only channels 0 to 14, so channel 15 is left out here to stay
                    // inside that list.
                    if (chan < channelIndex15)
                        failureCount += measurementResults[0][chan].RawVoltage != null ? 0 : 1;
                    failureCount += (measurementResults[6][chan].RawVoltage != null) ? 0 : 1;
                    failureCount += (measurementResults[7][chan].RawVoltage != null) ? 0 : 1;
                    failureCount += (measurementResults[8][chan].RawVoltage != null) ? 0 : 1;
                    failureCount += (measurementResults[9][chan].RawVoltage != null) ? 0 : 1;
                }
            }

            if (failureCount == 20)
                return PiftCouplingState.Poor;
            if (failureCount > 0)
                return PiftCouplingState.Weak;

            return PiftCouplingState.Ok;
        }

        private void EvaluateIntegrityData()
        {
            // These count checks protect the fixed index reads below, which assume the layout
            // built by CreateMeasureIntegritySetupGroups.
            if (measurementResults.Count != setupGroups.Count)
            {
                throw new InvalidOperationException("Number of PIFT integrity result groups does not match number of setup groups. (IntegrityMeasurement)");
            }
            for (int index = 0; index < setupGroups.Count; index++)
            {
                if (setupGroups[index].Count != measurementResults[index].Count)

                    throw new InvalidOperationException("Number of PIFT integrity results does not match number of setups. (IntegrityMeasurement)");
            }

            // With the standard layout this collects 54 raw readings, filling VoltageOffsets
            // exactly, in group order.
            List<double?> list = new List<double?>();
            list.AddRange(measurementResults[0].Select(p => p.RawVoltage));
            list.AddRange(measurementResults[1].Select(p => p.RawVoltage));
            list.AddRange(measurementResults[2].Select(p => p.RawVoltage));
            list.AddRange(measurementResults[3].Select(p => p.RawVoltage));
            Array.Copy(list.ToArray(), VoltageOffsets, list.Count);

            for (int chan = 0; chan < measurementResults[0].Count; chan++)
            {
                OffsetVectorDiagonal[chan] = measurementResults[0][chan].RawVoltage;
                OffsetVectorOffDiagonal[chan] = measurementResults[2][chan].RawVoltage;
            }

            // These are nullable sums, so one missing reading makes the sum null and the channel
            // 15 offset null. Each group holds 12 readings, so a sum of 1.2 gives an offset of
            // 0.1.
            double? ch15Sum = 0;
            double? och15Sum = 0;
            for (int index = 0; index < measurementResults[1].Count; index++)
            {
                ch15Sum += measurementResults[1][index].RawVoltage;
                och15Sum += measurementResults[3][index].RawVoltage;
            }
            OffsetVectorDiagonal[channelIndex15] = ch15Sum / measurementResults[1].Count;
            OffsetVectorOffDiagonal[channelIndex15] = och15Sum / measurementResults[3].Count;

            UMaxOffset = measurementResults[4][0].RawVoltage;

            var uMaxMeasurement = measurementResults[5][0];
            // Without calibration data, the Umax reading is corrected by subtracting the group 4
            // reading. With calibration data, the calibration data adjusts it with the maxRange
            // flag set.
            if (calibrationData == null)
            {
                uMaxMeasurement.AdjustVoltage(UMaxOffset);
            }
            
            else
            {
                uMaxMeasurement.AdjustVoltage(calibrationData, true);
            }

            UMax = uMaxMeasurement.RawVoltage;
            // For example, a UMax of 10.0 gives a limit of 9.0, and a null UMax gives null.
            ULinLimit = UMax * 0.9;

            // Without calibration data, each channel subtracts its own diagonal offset, and
            // channel 15 uses the mean set above, so the offset steps must run first. A missing
            // offset or reading leaves the voltage null, and negative results are clamped to 0.
            for (int index = 0; index < measurementResults[6].Count; index++)
            {
                if (calibrationData == null)
                {
                    measurementResults[6][index].AdjustVoltage(OffsetVectorDiagonal[index]);
                    measurementResults[7][index].AdjustVoltage(OffsetVectorDiagonal[index]);
                    measurementResults[8][index].AdjustVoltage(OffsetVectorDiagonal[index]);
                    measurementResults[9][index].AdjustVoltage(OffsetVectorDiagonal[index]);
                }

                else
                {
                    measurementResults[6][index].AdjustVoltage(calibrationData, true);
                    measurementResults[7][index].AdjustVoltage(calibrationData, true);
                    measurementResults[8][index].AdjustVoltage(calibrationData, true);
                    measurementResults[9][index].AdjustVoltage(calibrationData, true);
                }

                CurrentSourceIntegrity1Voltages[index] = measurementResults[6][index].Voltage;
                CurrentSourceIntegrity2Voltages[index] = measurementResults[7][index].Voltage;
                CurrentSourceIntegrity3Voltages[index] = measurementResults[8][index].Voltage;
                CurrentSourceIntegrity4Voltages[index] = measurementResults[9][index].Voltage;
            }
        }

        /// <summary>
        /// The order of the ten groups is fixed, because Evaluate reads groups 0 to 9 by index;
        /// inserting or reordering a group shifts every later read. Groups 0 and 1, the Umax groups
        /// and the integrity groups share one signal range per implant type, and groups 2 and 3 use
        /// another.
        /// </summary>
        private IList<IList<PiftSingleVoltageSetup>> CreateMeasureIntegritySetupGroups()
        {
            var setupGroups = new List<IList<PiftSingleVoltageSetup>>();
            setupGroups.Add(CreateMeasureVoltageOffsetSetups((TelemetrySignalRange)(foundImplant.ImplantType == ImplantType.ProgrammableModularImplant ? 10 : 4)));
            setupGroups.Add(CreateMeasureVoltageChannel15OffsetSetups((TelemetrySignalRange)(foundImplant.ImplantType == ImplantType.ProgrammableModularImplant ? 10 : 4)));
            setupGroups.Add(CreateMeasureVoltageOffsetSetups((TelemetrySignalRange)(foundImplant.ImplantType == ImplantType.ProgrammableModularImplant ? 9 : 8)));
            setupGroups.Add(CreateMeasureVoltageChannel15OffsetSetups((TelemetrySignalRange)(foundImplant.ImplantType == ImplantType.ProgrammableModularImplant ? 9 : 8)));
            setupGroups.Add(CreateMeasureUmaxOffsetSetupGroup());
            setupGroups.Add(CreateMeasureUmaxSetupGroup());
            setupGroups.Add(CreateMeasureIntegritySetupGroup(0, 127));
            setupGroups.Add(CreateMeasureIntegritySetupGroup(1, 64));
            setupGroups.Add(CreateMeasureIntegritySetupGroup(1, 63));
            setupGroups.Add(CreateMeasureIntegritySetupGroup(2, 32));
            return setupGroups;
        }

        /// <summary>
        /// Creates one setup for each of channels 0 to 14, each with channel 15 as the second
        /// channel argument, for 15 setups in all.
        /// </summary>
        private IList<PiftSingleVoltageSetup> CreateMeasureVoltageOffsetSetups(TelemetrySignalRange signalRange)
        {
            IList<PiftSingleVoltageSetup> channelSetups = new List<PiftSingleVoltageSetup>();
            for (int index = 0; index < channelIndex15; index++)
            {
                channelSetups.Add(new PiftSingleVoltageSetup(signalRange,
                    PulsePolarity.Undefined, 0, 127, 14, index, channelIndex15, null, null));
            }
            return channelSetups;
        }

        /// <summary>
        /// Swaps the two channel arguments compared with CreateMeasureVoltageOffsetSetups and
        /// leaves out channels 9, 11 and 13, giving 12 setups. That count is the divisor for the
        /// channel 15 offset mean.
        /// </summary>
        private IList<PiftSingleVoltageSetup> CreateMeasureVoltageChannel15OffsetSetups(TelemetrySignalRange signalRange)
        {
            IList<PiftSingleVoltageSetup> channelSetups = new List<PiftSingleVoltageSetup>();

            int[] blankChannels = new int[] { channelIndex9, channelIndex11, channelIndex13 };
            for (int index = 0; index < channelIndex15; index++)
            {
                if (!blankChannels.Contains(index))
                {
                    channelSetups.Add(new PiftSingleVoltageSetup(signalRange,
                        PulsePolarity.Undefined, 0, 127, 14, channelIndex15, index, null, null));
                }
            }
            return channelSetups;
        }

        /// <summary>
        /// Creates a single setup on channel 9 paired with itself. Its reading counts in the
        /// coupling check and becomes UMax.
        /// </summary>
        private IList<PiftSingleVoltageSetup> CreateMeasureUmaxSetupGroup()
        {

            var umaxSetups = new List<PiftSingleVoltageSetup>();
            umaxSetups.Add(new PiftSingleVoltageSetup((TelemetrySignalRange)(foundImplant.ImplantType == ImplantType.ProgrammableModularImplant ? 10 : 4), PulsePolarity.Undefined, 3,
                127, 14, 9, 9, null, null));
            return umaxSetups;
        }
        private IList<PiftSingleVoltageSetup> CreateMeasureUmaxOffsetSetupGroup()
        {

            var umaxSetups = new List<PiftSingleVoltageSetup>();
            umaxSetups.Add(new PiftSingleVoltageSetup((TelemetrySignalRange)(foundImplant.ImplantType == ImplantType.ProgrammableModularImplant ? 10 : 4), PulsePolarity.Undefined, 3,
                127, 14, 9, channelIndex15, null, null));
            return umaxSetups;
        }

        /// <summary>
        /// Creates one setup per channel, 16 in all, each paired with itself, so in groups 6 to 9
        /// the result index equals the channel index.
        /// </summary>
        private IList<PiftSingleVoltageSetup> CreateMeasureIntegritySetupGroup(int currentRange, int step)
        {
            var integritySetupGroup = new List<PiftSingleVoltageSetup>();

            for (int chan = 0; chan < ChannelCount; chan++)
            {
                integritySetupGroup.Add(new PiftSingleVoltageSetup((TelemetrySignalRange)(foundImplant.ImplantType == ImplantType.ProgrammableModularImplant ? 10 : 4), PulsePolarity.Undefined, currentRange,
                    step, 14, chan, chan, null, null));
            }
            return integritySetupGroup;
        }
    }
}
