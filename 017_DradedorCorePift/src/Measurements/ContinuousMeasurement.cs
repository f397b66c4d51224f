using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Pift.Contracts.Measurements;
using Dradedor.Core.Pift.Measurements;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Pift.Measurements
{
    /// <summary>
    /// Streams continuous measurements from the callback and corrects each result, either by the
    /// implant offset or by calibration data, before raising ContinuousResultsReady.
    /// </summary>
    internal class ContinuousMeasurement : IDisposable
    {
        private readonly object lockMeasurementPipeState = new object();
        private readonly int[] channelIndexes;
        private readonly IPiftContinuousCallback callback;
        private readonly ImplantCalibrationData calibrationData;
        private bool measurementStarted;
        private bool disposed;
        private double offsetValue = 0;
        IList<IList<PiftContinuousSetup>> completeSingleVoltageSetups;

        public event EventHandler<PiftContinuousMeasurementFinishedEventArgs> ContinuousResultsReady;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ContinuousMeasurement"/> class.
        /// </summary>
        public ContinuousMeasurement(IPiftContinuousCallback callback, int[] channelIndexes, ImplantCalibrationData calibrationData)
        {
            this.callback = callback;
            this.channelIndexes = channelIndexes;
            this.calibrationData = calibrationData;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stopping happens under the lock so that it cannot race with MeasureSetupGroups starting
        /// the pipe.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    lock (lockMeasurementPipeState)
                    {
                        if (measurementStarted)
                            StopMeasurementPipe();
                    }
                }

                disposed = true;
            }
        }

        /// <summary>
        /// This must be called before the first MeasureSetupGroups, because StartMeasurementPipe
        /// passes completeSingleVoltageSetups to the callback. With an empty input list the group
        /// is still created, so index 0 exists.
        /// </summary>
        public void InititalizeCompleteSetupList(IList<PiftContinuousSingleVoltageInput> singleVoltageInputs)
        {
            var offsetGroup = CreateOffsetSetups();
            var completeSingleVoltageSetups = CreateMeasureContinuousSetupSet(singleVoltageInputs);
            // Inserting the offset setup in the first list of commands
            // This list will always be executed first
            completeSingleVoltageSetups[0].Insert(0, offsetGroup[0]);

            this.completeSingleVoltageSetups = completeSingleVoltageSetups;
        }

        //called every time we change the amplitude
        public void MeasureSetupGroups(IList<PiftContinuousSingleVoltageInput> singleVoltageInputs)
        {
            var setupGroups = CreateMeasureContinuousSetupSet(singleVoltageInputs);

            lock (lockMeasurementPipeState)
            {
                // Only the first call starts the pipe and subscribes to results. Later calls only
                // send new setup groups.
                if (!measurementStarted)
                {
                    StartMeasurementPipe(setupGroups);
                }
            }

            callback.MeasureVoltagesFromSetupSetContinuous(setupGroups);
        }

        /// <summary>
        /// Cancels the measurement.
        /// </summary>
        public void CancelMeasurementPipe()
        {
            lock (lockMeasurementPipeState)
            {
                if (measurementStarted)
                    StopMeasurementPipe();
            }
        }

        private void Callback_ContinuousResultsReady(object sender, PiftContinuousMeasurementFinishedEventArgs e)
        {
            var newResultList = new List<PiftContinuousChannelMeasurement>();
            //if the first result from PIFT is from channel 15 (i.e. OUT+ --> OUT+ measurement) we know that it
            //is an offset from the implant, and we subtract this from all the later measured values to get 
            //an estimate of the true value across the tissue+electronic assembly. 
            if (e.Measurements[0].ChannelIndex == 15)
            {
                offsetValue = e.Measurements[0].Voltage;
            }
            else
            {
                var index = 0;
                double correctedResult = 0;

                if (calibrationData != null)
                {
                    // Only the first measurement of each event is used, so each event yields
                    // exactly one corrected value.
                    for (int i = 0; i < e.Measurements.Count; i++)
                    {
                        index = e.Measurements[0].ChannelIndex;
                        // Note that offset comes from max range calibration (for matching low range) and slope from max range calibration
                        correctedResult = (e.Measurements[0].Voltage - calibrationData.PiftOffsetAtMaxRange) / calibrationData.PiftSlopeAtMaxRange;
                    }
                }
                else
                {
                    for (int i = 0; i < e.Measurements.Count; i++)
                    {
                        index = e.Measurements[0].ChannelIndex;
                        correctedResult = e.Measurements[0].Voltage - offsetValue;
                    }
                }

                var correctedMeasurement = new PiftContinuousChannelMeasurement(index, correctedResult);
                newResultList.Add(correctedMeasurement);
                ContinuousResultsReady?.Invoke(this, new PiftContinuousMeasurementFinishedEventArgs(newResultList));
            }
        }

        private IList<IList<PiftContinuousSetup>> CreateMeasureContinuousSetupSet(
            IList<PiftContinuousSingleVoltageInput> singleVoltageInputs)
        {
            var setupGroups = new List<IList<PiftContinuousSetup>>();
               
            var setupGroup = new List<PiftContinuousSetup>();

            // All inputs go into a single group. The channel indexes are mapped through
            // channelIndexes, so an input index outside that array throws.
            foreach (var input in singleVoltageInputs)
            {
                setupGroup.Add(new PiftContinuousSetup
                {
                    Polarity = PulsePolarity.CathodicFirst,

                    // NOTE: There is no measurement on current range index 2.
                    // This range leads to an dynamic range that is too low.
                    SignalRange = TelemetrySignalRange.PiftOnlyZeroTo6546milliV,
                    CurrentRange = input.CurrentRange,

                    Steps = input.Steps,
                    Duration = 14,
                    StimulatingChannel = channelIndexes[input.StimulatingChannelIndex],
                    RecordingChannel = channelIndexes[input.MeasuringChannelIndex],
                });
            }

            setupGroups.Add(setupGroup);
            return setupGroups;
        }

        private List<PiftContinuousSetup> CreateOffsetSetups()
        {
            var offsetSetupGroup = new List<PiftContinuousSetup>();

            // Recording on channel 15 is what Callback_ContinuousResultsReady recognizes as the
            // offset measurement.
            offsetSetupGroup.Add(new PiftContinuousSetup
                {
                    Polarity = PulsePolarity.CathodicFirst,

                    // NOTE: There is no measurement on current range index 2.
                    // This range leads to an dynamic range that is too low.
                    SignalRange = TelemetrySignalRange.PiftOnlyZeroTo6546milliV,
                    CurrentRange = 0,

                    Steps = 0,
                    Duration = 14,
                    StimulatingChannel = 9,
                    RecordingChannel = 15
                });

            return offsetSetupGroup;
        }

        private void StartMeasurementPipe(IEnumerable<IEnumerable<PiftContinuousSetup>> setupSets)
        {
            // The handler is subscribed before starting, so the first results, including the
            // offset, are not missed.
            callback.ContinuousResultsReady += Callback_ContinuousResultsReady;
            callback.StartMeasurementPipe(completeSingleVoltageSetups, setupSets);
            measurementStarted = true;

            Trace.WriteLine("PIFT measurement pipe started. (ContinuousMeasurement.StartMeasurementPipe)");
        }

        private void StopMeasurementPipe()
        {
            // Unsubscribing first means no results are processed after a stop.
            callback.ContinuousResultsReady -= Callback_ContinuousResultsReady;
            callback.StopMeasurementPipe();
            measurementStarted = false;

            Trace.WriteLine("PIFT measurement pipe stopped. (ContinuousMeasurement.StopMeasurementPipe)");
        }
    }
}
