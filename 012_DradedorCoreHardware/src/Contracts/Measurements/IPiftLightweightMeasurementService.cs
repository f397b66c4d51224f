namespace Dradedor.Core.Hardware.Contracts.Measurements
{
    using System.Threading;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Implants;
    using Dradedor.Core.Pift;
    using Dradedor.Core.Pift.Contracts.Callbacks;

    /// <summary>
    /// Runs a PIFT measurement on a port and returns the processed result.
    /// </summary>
    public interface IPiftLightweightMeasurementService
    {
        /// <summary>
        /// Sets up and starts a PIFT measurement..
        /// </summary>
        /// <param name="hardwarePort">The hardware port.</param>
        /// <param name="implant">The implant.</param>
        /// <param name="piftLightweightJob">The settings</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// <see cref="PiftLightweightResult">PiftLightweightResult</see> of PIFT low-level signal processing . 
        /// It is a tuple of lists. 
        /// The first item contains the recorded values for target 1 whereas item two contains the target 2 values. </returns>
        /// <exception cref="PiftExecutionException">Thrown, when the PIFT execution fails.</exception>
        /// <exception cref="PiftProcessingException">Thrown, when the processing of PIFT measurements fails.</exception>
        PiftLightweightResult Measure(
            IHardwarePort hardwarePort,
            IImplantDevice implant,
            PiftLightweightJob piftLightweightJob, 
            CancellationToken cancellationToken);
    }
}
