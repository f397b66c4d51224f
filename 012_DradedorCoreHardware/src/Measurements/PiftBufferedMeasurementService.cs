/*
 * Answers measurement requests by looking up results that are already held in a
 * PiftLightweightResult, instead of starting any measurement. Initialize must supply that result
 * before MeasureImplantVoltage or MeasureVoltages runs, because both methods read only from it.
 * MeasureImplantVoltage searches the SLSB results and MeasureVoltages searches the general
 * measurement results. Both throw InvalidOperationException as soon as a wanted entry is missing.
 * StartMeasurement and StopMeasurement only write a debug log line.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Measurements;
using Dradedor.Core.Pift;
using Dradedor.Core.Pift.Contracts;
using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Utility.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Measurements
{
    internal class PiftBufferedMeasurementService : IPiftBufferedMeasurementService
    {
        /// <summary>
        /// Set by Initialize and read by every lookup; it must be assigned before either measure
        /// method is called.
        /// </summary>
        private PiftLightweightResult result;

        /// <summary>
        /// Returns typeof(Object) unconditionally, which is the same type that
        /// MeasureImplantVoltage passes into the PiftImplantVoltageInfo it builds.
        /// </summary>
        public Type CheckCoilType()
        {
            return typeof (Object);
        }

        public void Initialize(PiftLightweightResult result)
        {
            this.result = result;
        }

        /// <summary>
        /// Rebuilds four setups and finds each one in SlsbMeasurements: high-load and low-load
        /// voltages with burst selector 2 and 1, and two offsets with selector 0. A match needs the
        /// setup to be equal under == and the selector to agree, so changing any constructor
        /// argument here makes the lookup fail. An entry whose RawVoltage is empty counts as
        /// missing. Only the four raw voltages reach the result.
        /// </summary>
        public PiftImplantVoltageInfo MeasureImplantVoltage()
        {
            // Burst settings shared by the high-load and low-load setups; they must equal the
            // settings used when the results were recorded, since the setups are compared with ==.
            var loadStimulationBurstSettings = new LoadStimulationBurstSettings(28, 0, PulseShape.Rectangular,
                PulsePolarity.StimulationFirst, 15, 925, 39, 39);

            // Differs from the low-load setup only in the argument 2 instead of 1, and the lookup
            // below also requires SelectLoadStimulationBurst == 2.
            var highloadVoltageMeasurementPift = new PiftSingleVoltageSetup(
                TelemetrySignalRange.RMaxDiv2, PulsePolarity.StimulationFirst,
                3, 127,
                28, 9,
                9,
                2,
                loadStimulationBurstSettings);

            // FirstOrDefault takes the first match, so later duplicates with the same setup and
            // selector are ignored.
            var highloadVoltageMeasurementResult = this.result.SlsbMeasurements.FirstOrDefault(r =>
                r.Measurement == highloadVoltageMeasurementPift && r.SelectLoadStimulationBurst == 2);

            if (highloadVoltageMeasurementResult == null || !highloadVoltageMeasurementResult.RawVoltage.HasValue)
                throw new InvalidOperationException(
                    "The high load voltage measurement results have not been found in the lightweight job results.");

            log.Debug("Highload voltage found in the SLSB measurement results.");


            // Offset setup: same leading arguments as the load setups, but 15 in place of 9 and no
            // burst selector or burst settings; it is looked up with selector 0.
            var highloadVoltageOffsetMeasurementPift =
                new PiftSingleVoltageSetup(TelemetrySignalRange.RMaxDiv2, PulsePolarity.StimulationFirst, 3, 127,
                    28, 9,
                    15);

            var highloadVoltageOffsetMeasurementResult = this.result.SlsbMeasurements.FirstOrDefault(r =>
                r.Measurement == highloadVoltageOffsetMeasurementPift && r.SelectLoadStimulationBurst == 0);

            if (highloadVoltageOffsetMeasurementResult == null ||
                !highloadVoltageOffsetMeasurementResult.RawVoltage.HasValue)
                throw new InvalidOperationException(
                    "The high load voltage offset measurement results have not been found in the lightweight job results.");

            log.Debug("Highload offset voltage found in the SLSB measurement results..");


            var lowloadVoltageMeasurementPift = new PiftSingleVoltageSetup(
                TelemetrySignalRange.RMaxDiv2, PulsePolarity.StimulationFirst,
                3, 127,
                28, 9,
                9,
                1,
                loadStimulationBurstSettings);

            var lowloadVoltageMeasurementResult = this.result.SlsbMeasurements.FirstOrDefault(r =>
                r.Measurement == lowloadVoltageMeasurementPift && r.SelectLoadStimulationBurst == 1);

            if (lowloadVoltageMeasurementResult == null || !lowloadVoltageMeasurementResult.RawVoltage.HasValue)
                throw new InvalidOperationException(
                    "The low load voltage measurement results have not been found in the lightweight job results.");

            log.Debug("Lowload voltage found in the SLSB measurement results.");


            // Built with exactly the same arguments as the high-load offset setup and searched
            // with the same selector 0, so both offset lookups return the same first matching
            // entry.
            var lowloadVoltageOffsetMeasurementPift =
                new PiftSingleVoltageSetup(TelemetrySignalRange.RMaxDiv2, PulsePolarity.StimulationFirst, 3, 127,
                    28, 9,
                    15);

            var lowloadVoltageOffsetMeasurementResult = this.result.SlsbMeasurements.FirstOrDefault(r =>
                r.Measurement == lowloadVoltageOffsetMeasurementPift && r.SelectLoadStimulationBurst == 0);

            if (lowloadVoltageOffsetMeasurementResult == null || !lowloadVoltageOffsetMeasurementResult.RawVoltage.HasValue)
                throw new InvalidOperationException(
                    "The low load voltage offset measurement results have not been found in the lightweight job results.");

            log.Debug("Lowload offset voltage found in the SLSB measurement results.");

            log.Debug("All implant voltages found in the SLSB measurement results.");

            // Raw voltages go in the fifth and sixth arguments (high load, high-load offset) and
            // in the eighth and ninth (low load, low-load offset); every other argument is 0 or
            // typeof(Object).
            return new PiftImplantVoltageInfo(typeof(Object),
                0, 0, 0,
                highloadVoltageMeasurementResult.RawVoltage.Value, highloadVoltageOffsetMeasurementResult.RawVoltage.Value,
                0,
                lowloadVoltageMeasurementResult.RawVoltage.Value, lowloadVoltageOffsetMeasurementResult.RawVoltage.Value,
                0, 0);
        }

        /// <summary>
        /// Returns one list per setup group in input order, each holding the first
        /// MeasurementResults entry that equals its setup with selector 0. An empty outer list
        /// gives an empty result and an empty group gives an empty inner list. remeasure is not
        /// read. One missing setup throws, and no partial result is returned.
        /// </summary>
        public IList<IList<PiftValue>> MeasureVoltages(IList<IList<PiftSingleVoltageSetup>> setupGroups,
            bool remeasure)
        {
            log.Debug("Measuring voltages requested, trying to look up the measurements in the results provided.");

            var results = new List<IList<PiftValue>>();

            foreach (var setupGroup in setupGroups)
            {
                var groupResults = new List<PiftValue>();

                foreach (var setup in setupGroup)
                {
                    // Unlike the implant lookup, this searches MeasurementResults and does not
                    // check RawVoltage; the matching entry itself is added as the PiftValue.
                    var result = this.result.MeasurementResults.FirstOrDefault(r =>
                        r.Measurement == setup && r.SelectLoadStimulationBurst == 0);

                    if (result == null)
                        throw new InvalidOperationException(
                            $"Measurement results for (STIM={setup.StimulatingChannel}, REC={setup.RecordingChannel}, STEPS={setup.CurrentStep}, CURRENT RANGE={setup.CurrentRange}, DURATION={setup.Duration}) have not been found in the lightweight job results.");

                    groupResults.Add(result);
                }

                results.Add(groupResults);
            }

            log.Debug("All requested voltages have been found, returning the results.");

            return results;
        }

        /// <summary>
        /// Only logs; no measurement state is kept, so calling it any number of times has no
        /// effect.
        /// </summary>
        public void StartMeasurement()
        {
            log.Debug("Start of measurement has been requested, nothing to do since measurements have been done beforehand.");
        }

        public void StopMeasurement()
        {
            log.Debug("Stop of measurement has been requested, nothing to do since measurements have been done beforehand.");
        }

        /// <summary>
        /// Static logger named after the declaring type, found by reflection on the method running
        /// the static initializer.
        /// </summary>
        private static readonly ILogger log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
