using Dradedor.Core.Pift.Contracts.Measurements;
using System;
using System.Collections.Generic;

namespace Dradedor.Core.Pift.Contracts.Callbacks
{
    /// <summary>
    /// Declares callbacks that <see cref="Dradedor.Core.Pift.Contracts.Services.IContinuousPift"/> depends on.
    /// </summary>
    public interface IPiftContinuousCallback
    {
        /// <summary>
        /// Starts a measurement session simular to a driver.
        /// </summary>
        /// <param name="completeSetupSets">The complete setups.</param>
        /// <param name="setupSets">A rawmeasurement setup.</param>
        void StartMeasurementPipe(IEnumerable<IEnumerable<PiftContinuousSetup>> completeSetupSets, IEnumerable<IEnumerable<PiftContinuousSetup>> setupSets);

        /// <summary>
        /// Stops a measurement session simular to a driver.
        /// </summary>
        void StopMeasurementPipe();

        /// <summary>
        /// Measures voltages from setups of the measurement session (rawmeasurement setup/setupSets).
        /// </summary>
        /// <param name="setupSet">The setup set.</param>
        void MeasureVoltagesFromSetupSetContinuous(IList<IList<PiftContinuousSetup>> setupSet);

        /// <summary>
        /// Occurs when continuous measurements are finished.
        /// </summary>
        event EventHandler<PiftContinuousMeasurementFinishedEventArgs> ContinuousResultsReady;
    }
}
