/*
 * Runs and post-processes the 16 by 16 matrix measurement through a MeasurementPipe. The internal
 * constructor supplies the pipe, optional calibration data and the found implant. Measure sends
 * all 256 setups as one group, re-measures saturated off-diagonal entries in the wider diagonal
 * range, patches them back, and stores the first result list as VoltageMatrix. Evaluate must run
 * after Measure: it corrects every value, sets its nonlinearity, and throws a CouplingFaint
 * PiftException when a required voltage is missing. The public constructor only wraps an existing
 * result.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Measurements;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Dradedor.Core.Pift.Contracts.Measurements
{
    /// <summary>
    /// Contains the results of the matrix measurement.
    /// </summary>
    public class MatrixMeasurement
    {
        private readonly MeasurementPipe pipe;
        private readonly ImplantCalibrationData calibrationData;
        private readonly ImplantInfo foundImplant;
        private const int channelIndex9 = 9;
        private const int channelIndex11 = 11;
        private const int channelIndex13 = 13;
        private const int channelIndex15 = 15;
        /// <summary>
        /// The matrix is row-major: entry y*16+x is stimulated channel y and measured channel x.
        /// Diagonal entries are the multiples of 17.
        /// </summary>
        private const int channelCount = 16;
        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixMeasurement"/> class.
        /// </summary>
        internal MatrixMeasurement(MeasurementPipe pipe, ImplantCalibrationData calibrationData, ImplantInfo foundImplant)
        {
            this.pipe = pipe;
            this.calibrationData = calibrationData;
            this.foundImplant = foundImplant;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixMeasurement" /> class.
        /// </summary>
        /// <param name="couplingStatus">The coupling status.</param>
        /// <param name="voltageMatrix">The voltage matrix.</param>
        public MatrixMeasurement(PiftCouplingState couplingStatus, IList<PiftValue> voltageMatrix)
        {
            this.CouplingState = couplingStatus;
            this.VoltageMatrix = voltageMatrix;
        }
        /// <summary>
        /// Gets the coupling status.
        /// </summary>
        public PiftCouplingState CouplingState { get; private set; }

        /// <summary>
        /// Gets the voltage matrix.
        /// </summary>
        public IList<PiftValue> VoltageMatrix { get; private set; }

        internal void Measure(double offDiagonalSaturationLevel)
        {

            IList<IList<PiftSingleVoltageSetup>> setupGroups = this.CreateMeasureMatrixSetupGroups();
            IList<IList<PiftValue>> dataLists = this.pipe.Measure(setupGroups, true);

            // A second pipe run is made only when at least one off-diagonal entry is saturated.
            if (this.CheckOffDiagonalSaturated(dataLists, offDiagonalSaturationLevel))
            {
                // Create setupGroups for remeasure
                IList<IList<PiftSingleVoltageSetup>> remeasureSetupGroups = this.CreateOffDiagonalRemeasureSetupGroups(dataLists, setupGroups);
                IList<IList<PiftValue>> remeasuredDataLists = this.pipe.Measure(remeasureSetupGroups, true);

                // CreateOffDiagonalRemeasureSetupGroups has already rebuilt the saturated entries
                // in dataLists. PatchData uses those rebuilt entries to place the new values.
                this.PatchData(dataLists, remeasuredDataLists);
            }

            // Only the first group is kept, which is the only group that
            // CreateMeasureMatrixSetupGroups builds.
            this.VoltageMatrix = dataLists[0];
        }

        internal void Evaluate(IntegrityMeasurement integrityMeasurement)
        {
            // Rejects any result list whose length is not 256, such as a pipe that returned fewer
            // values.
            if (this.VoltageMatrix.Count != 16 * 16)
            {
                throw new InvalidOperationException("Invalid size of voltage matrix (MatrixMeasurement)");
            }

            for (int y = 0; y < channelCount; y++)
            {
                for (int x = 0; x < channelCount; x++)
                {
                    PiftValue piftValue = this.VoltageMatrix[(y * channelCount) + x];
                    bool isDiagonalValue = y == x;
                    if (this.calibrationData == null)
                    {
                        // Without calibration data, the offset is chosen by signal range. Entries
                        // in the diagonal range take the diagonal offset of stimulated channel y,
                        // and this includes re-measured off-diagonal entries. All other entries
                        // take the off-diagonal offset.
                        TelemetrySignalRange diagonalRange = this.foundImplant.ImplantType == ImplantType.Prime ? TelemetrySignalRange.PiftOnlyZeroTo6546milliV : TelemetrySignalRange.ZeroTo8800milliV;
                        double? offset = piftValue.Measurement.SignalRange == diagonalRange ? integrityMeasurement.OffsetVectorDiagonal[y] : integrityMeasurement.OffsetVectorOffDiagonal[y];
                        piftValue.AdjustVoltage(offset);
                    }
                    else
                    {
                        piftValue.AdjustVoltage(this.calibrationData, isDiagonalValue);
                    }

                    // Nonlinearity is set after the voltage adjustment, against the integrity
                    // measurement's ULinLimit.
                    piftValue.SetNonLinearity(integrityMeasurement.ULinLimit);
                }
            }

            // A null found here throws before CouplingState is assigned, so a failed check leaves
            // CouplingState unchanged.
            this.EvaluateExternalCouplingStatus(integrityMeasurement);
            this.CouplingState = PiftCouplingState.Ok;
        }

        private void PatchData(IList<IList<PiftValue>> data, IList<IList<PiftValue>> remeasuredData)
        {
            // The count of entries lacking RawVoltage must equal the count of re-measured values,
            // otherwise ArgumentException is thrown. Any other entry that came back without
            // RawVoltage therefore makes this check fail.
            int firstList0Count = data[0].Count(x => !x.RawVoltage.HasValue);
            if (firstList0Count != remeasuredData[0].Count)
            {
                throw new ArgumentException("Inconsistent parameters for patching data in matrix measurement.");
            }

            int index = 0;
            for (int i = 0; i < data[0].Count; i++)
            {
                if (!data[0][i].RawVoltage.HasValue)
                {
                    // Re-measured values are consumed in index order, matching the order in which
                    // their setups were created. The original WasSaturated flag is kept, and every
                    // other part comes from the re-measurement.
                    PiftValue remeasuredValue = remeasuredData[0][index++];
                    data[0][i] = new PiftValue(remeasuredValue.RawVoltage, remeasuredValue.Measurement, remeasuredValue.RawValue, data[0][i].WasSaturated, remeasuredValue.SelectLoadStimulationBurst, remeasuredValue.SuccessOfDecoding, remeasuredValue.Stat);
                }
            }
        }

        private bool IsInternal(int index)
        {
            return index == channelIndex9 || index == channelIndex11 || index == channelIndex13 || index == channelIndex15;
        }

        /// <summary>
        /// The first null found throws. The checks cover the integrity voltages of each external
        /// channel and then all 256 matrix voltages.
        /// </summary>
        private void EvaluateExternalCouplingStatus(IntegrityMeasurement integrityMeasurement)
        {
            for (int i = 0; i < channelCount; i++)
            {
                if (!this.IsInternal(i))
                {
                    // ignores internal channels
                    if (i < channelIndex15)
                    {
                        CheckNull(integrityMeasurement.VoltageOffsets[i]);
                    }

                    CheckNull(integrityMeasurement.CurrentSourceIntegrity1Voltages[i]);
                    CheckNull(integrityMeasurement.CurrentSourceIntegrity2Voltages[i]);
                    CheckNull(integrityMeasurement.CurrentSourceIntegrity3Voltages[i]);
                    CheckNull(integrityMeasurement.CurrentSourceIntegrity4Voltages[i]);
                }
            }

            for (int i = 0; i < 16 * 16; i++)
            {
                CheckNull(this.VoltageMatrix[i].Voltage);
            }
        }

        private IList<IList<PiftSingleVoltageSetup>> CreateMeasureMatrixSetupGroups()
        {
            IList<IList<PiftSingleVoltageSetup>> setupGroups = new List<IList<PiftSingleVoltageSetup>>();
            IList<PiftSingleVoltageSetup> setups = new List<PiftSingleVoltageSetup>();
            for (int y = 0; y < channelCount; y++)
            {
                for (int x = 0; x < channelCount; x++)
                {
                    // Diagonal entries use PiftOnlyZeroTo6546milliV for Prime implants and
                    // ZeroTo8800milliV otherwise. Off-diagonal entries use the narrower
                    // PiftOnlyZeroTo818milliV or ZeroTo550milliV. The last two arguments are y and
                    // x, in row-major order.
                    setups.Add(new PiftSingleVoltageSetup(y == x ? this.foundImplant.ImplantType == ImplantType.Prime ? TelemetrySignalRange.PiftOnlyZeroTo6546milliV : TelemetrySignalRange.ZeroTo8800milliV : this.foundImplant.ImplantType == ImplantType.Prime ? TelemetrySignalRange.PiftOnlyZeroTo818milliV : TelemetrySignalRange.ZeroTo550milliV, PulsePolarity.Positive, 0, 127, 14, y, x));
                }
            }

            setupGroups.Add(setups);
            return setupGroups;
        }

        private IList<IList<PiftSingleVoltageSetup>> CreateOffDiagonalRemeasureSetupGroups(IList<IList<PiftValue>> dataList, IList<IList<PiftSingleVoltageSetup>> setupGroups)
        {
            List<PiftSingleVoltageSetup> remeasureSetups = new List<PiftSingleVoltageSetup>();
            for (int i = 0; i < dataList[0].Count; i++)
            {
                // i % 17 != 0 skips the diagonal, whose flat indices are 0, 17, 34 and so on up to
                // 255.
                if (i % 17 != 0)
                {
                    if (dataList[0][i].WasSaturated.HasValue && dataList[0][i].WasSaturated.Value)
                    {
                        // The saturated entry is rebuilt with a null first argument, so it lacks
                        // RawVoltage when PatchData looks for it. Its setup is then repeated in
                        // the diagonal signal range.
                        dataList[0][i] = new PiftValue(null, dataList[0][i].Measurement, dataList[0][i].RawValue, dataList[0][i].WasSaturated.Value, dataList[0][i].SelectLoadStimulationBurst, dataList[0][i].SuccessOfDecoding, dataList[0][i].Stat);
                        PiftSingleVoltageSetup setup = setupGroups[0][i];
                        TelemetrySignalRange signalRange = this.foundImplant.ImplantType == ImplantType.Prime ? TelemetrySignalRange.PiftOnlyZeroTo6546milliV : TelemetrySignalRange.ZeroTo8800milliV;
                        remeasureSetups.Add(PiftSingleVoltageSetup.FromSignalRange(setup, signalRange));
                    }
                }
            }

            return new List<IList<PiftSingleVoltageSetup>> { remeasureSetups };
        }

        /// <summary>
        /// Every off-diagonal entry is checked, with no early exit after the first saturated one.
        /// </summary>
        private bool CheckOffDiagonalSaturated(IList<IList<PiftValue>> data, double saturationLevel)
        {
            bool offDiagonalSaturated = false;
            for (int y = 0; y < channelCount; y++)
            {
                for (int x = 0; x < channelCount; x++)
                {
                    if (y != x)
                    {
                        if (data[0][(y * 16) + x].CheckForSaturation(saturationLevel))
                        {
                            offDiagonalSaturated = true;
                        }
                    }
                }
            }

            return offDiagonalSaturated;
        }

        /// <summary>
        /// Writes to Trace before throwing, so the failure is logged even if a caller catches the
        /// exception.
        /// </summary>
        internal static void CheckNull(double? x)
        {
            if (!x.HasValue)
            {
                System.Diagnostics.Trace.WriteLine("Voltage matrix check failed, coupling state was faint (MatrixMeasurement)");
                throw new PiftException("Voltage matrix check failed, coupling state was faint (MatrixMeasurement)", PiftEventType.CouplingFaint);
            }
        }
    }
}
