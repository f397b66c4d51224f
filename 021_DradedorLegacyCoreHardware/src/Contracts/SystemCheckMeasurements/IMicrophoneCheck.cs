namespace Dradedor.Legacy.Core.Hardware.Contracts.SystemCheckMeasurements
{
    using System;
    using System.Threading;
    using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

    /// <summary>
    /// Defines the <see cref="IMicrophoneCheck" />.
    /// </summary>
    public interface IMicrophoneCheck
    {
        /// <summary>
        /// Starts the microphone check.
        /// </summary>
        /// <param name="hardwarePort">The <see cref="IHardwarePort"/> for communication with the hardware.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> used for canceling the system check.</param>
        void Measure(IHardwarePort hardwarePort, CancellationToken cancellationToken);

        /// <summary>
        /// Raised, when the measured values of microphone check have been updated.
        /// </summary>
        event EventHandler<MicrophoneCheckUpdatedEventArgs> Updated;

        /// <summary>
        /// Raised, when the microphone check was terminated, either by cancellation, or by completion of the check.
        /// </summary>
        event EventHandler<MicrophoneCheckTerminatedEventArgs> Terminated;
    }
}
