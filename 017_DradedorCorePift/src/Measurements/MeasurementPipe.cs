/*
 * Runs batches of PIFT voltage measurements through a callback and manages the callback's
 * measurement session. Measure starts the session on first use. It sends every setup group once.
 * When a retry is requested, it measures again only the setups that came back without a raw
 * voltage and writes those values into the first result in place. The session stops when the pipe
 * is disposed or when the cancellation token fires.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Contracts;
using Dradedor.Core.Pift.Contracts.Callbacks;

namespace Dradedor.Core.Pift.Measurements
{
    /// <summary>
    /// Used in the execution of PIFT measurements.
    /// </summary>
    internal class MeasurementPipe : IDisposable
    {
        /// <summary>
        /// Guards measurementStarted, because StopMeasurement can run on the thread that cancels
        /// the token while Measure runs on another.
        /// </summary>
        private readonly object lockMeasurementPipeState = new object();
        private readonly IPiftMeasurementPipeCallback callback;
        private bool measurementStarted;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementPipe"/> class.
        /// </summary>
        public MeasurementPipe(IPiftMeasurementPipeCallback callback, CancellationToken cancellationToken)
        {
            this.callback = callback;

            // When the token is cancelled, this ends the callback session even while a Measure
            // call is in progress; if the token is already cancelled, it runs at once in this
            // constructor.
            cancellationToken.Register(() =>
            {
                StopMeasurement();
            });    
        }

        /// <summary>
        /// Stops the session only on the first disposing call; later calls, and calls with
        /// disposing false, do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!disposed)
                {
                    StopMeasurement();

                    disposed = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the first pass's list, with missing voltages patched in place when remeasure is
        /// true; a null result is returned as is. The session is started here but never stopped
        /// here.
        /// </summary>
        public IList<IList<PiftValue>> Measure(IList<IList<PiftSingleVoltageSetup>> setupGroups, bool remeasure)
        {
            StartMeasurement();
            var result = callback.MeasureVoltages(setupGroups, false);

            if ((result != null) && remeasure
                                 && result.Any(x => x.Any(y => !y.RawVoltage.HasValue)))
            {
                // Index groups record where each retried setup came from, since groups without
                // missing values are left out of the retry batch.
                var (remeasureSetupGroups, remeasureIndexGroups) = CreateRemeasureSetupGroups(result, setupGroups);
                var remeasureResult = callback.MeasureVoltages(remeasureSetupGroups, true);

                PatchData(result, remeasureResult, remeasureIndexGroups);
            }
            
            return result;
        }

        /// <summary>
        /// Example: setups [[a,b,c],[d]] with results [[1,null,3],[4]] give retry groups [[b]] and
        /// index groups [[(0,1)]].
        /// </summary>
        private (IList<IList<PiftSingleVoltageSetup>> remeasureSetupGroups, IList<IList<(int groupIndex, int setupIndex)>> indexGroups) CreateRemeasureSetupGroups(
            IList<IList<PiftValue>> data, 
            IList<IList<PiftSingleVoltageSetup>> setupGroups)
        {
            if (data.Count != setupGroups.Count) throw new ArgumentException("Number of setup groups does not match the number of result groups.");

            var remeasureSetupGroups = new List<IList<PiftSingleVoltageSetup>>();
            var indexGroups  = new List<IList<(int groupIndex, int setupIndex)>>();

            for (var groupIndex = 0; groupIndex < data.Count; ++groupIndex)
            {
                var setups = setupGroups[groupIndex];
                var values = data[groupIndex];
                if (setups.Count != values.Count) throw new ArgumentException("Number of setups in group does not match the number of results in group.");

                var remeasureSetups = new List<PiftSingleVoltageSetup>();
                var indexGroup = new List<(int groupIndex, int setupIndex)>();
                for (var setupIndex = 0; setupIndex < values.Count; ++setupIndex)
                {
                    if (!values[setupIndex].RawVoltage.HasValue)
                    {
                        remeasureSetups.Add(setups[setupIndex]);
                        indexGroup.Add((groupIndex, setupIndex));
                    }
                }

                if (remeasureSetups.Count > 0)
                {
                    remeasureSetupGroups.Add(remeasureSetups);
                    indexGroups.Add(indexGroup);
                }
            }
            
            return (remeasureSetupGroups, indexGroups);
        }

        private void StartMeasurement()
        {
            lock (lockMeasurementPipeState)
            {
                if (!measurementStarted)
                {
                    callback.StartMeasurement();
                    measurementStarted = true;
                    Trace.WriteLine("PIFT measurement started.");
                }
            }
        }

        private void StopMeasurement()
        {
            lock (lockMeasurementPipeState)
            {
                if (measurementStarted)
                {
                    callback.StopMeasurement();
                    measurementStarted = false;
                    Trace.WriteLine("PIFT measurement stopped.");
                }
            }
        }

        /// <summary>
        /// Totals of missing values, retry values and recorded positions must all agree; each retry
        /// value is then copied to its position, even if it also lacks a voltage.
        /// </summary>
        private void PatchData(
            IList<IList<PiftValue>> data, 
            IList<IList<PiftValue>> remeasuredData,
            IList<IList<(int groupIndex, int setupIndex)>> indexGroups)
        {
            var numDataPoints = data.Sum(y => y.Count(x => !x.RawVoltage.HasValue));
            var numRemeasureDataPoints = remeasuredData.Sum(y => y.Count);
            var numIndexGroupsPoints = indexGroups.Sum(y => y.Count); 
            if ((numDataPoints != numRemeasureDataPoints) ||
                (numRemeasureDataPoints != numIndexGroupsPoints))
            {
                throw new ArgumentException("Inconsistent parameters for patching data.");
            }

            for (var groupIndex = 0; groupIndex < indexGroups.Count; ++groupIndex)
            {
                for (var setupIndex = 0; setupIndex < indexGroups[groupIndex].Count; ++setupIndex)
                {
                    var (dataGroupIndex, dataSetupIndex) = indexGroups[groupIndex][setupIndex];

                    // A target that already has a voltage means the positions do not fit the data,
                    // so the write is refused.
                    if (data[dataGroupIndex][dataSetupIndex].RawVoltage.HasValue)
                    {
                        throw new ArgumentException("Attempt to patch a valid voltage value (inconsistency).");
                    }

                    data[dataGroupIndex][dataSetupIndex] = remeasuredData[groupIndex][setupIndex];
                }
            }
        }
    }
}
