using Dradedor.Core.Pift.Contracts.Measurements;
using System.Collections.Generic;

namespace Dradedor.Core.Pift.Contracts.Callbacks
{
    /// <summary>
    /// Declares callbacks that <see cref="Dradedor.Core.Pift.Contracts.Services.IPift"/> depends on.
    /// </summary>
    public interface IPiftMeasurementPipeCallback
    {
        /// <summary>
        /// Starts a measurement session (<see cref="MeasurementPipe"/>).
        /// </summary>
        void StartMeasurement();

        /// <summary>
        /// Stops the measurement session (<see cref="MeasurementPipe"/>).
        /// </summary>
        void StopMeasurement();

        /// <summary>
        /// Measures voltages.
        /// </summary>
        /// <param name="setupGroups">The setup groups.</param>
        /// <param name="remeasure">if set to <c>true</c> [remeasure].</param>
        /// <returns>A list of list of <see cref="PiftValue"/>.</returns>
        IList<IList<PiftValue>> MeasureVoltages(IList<IList<PiftSingleVoltageSetup>> setupGroups, bool remeasure);
    }
}
