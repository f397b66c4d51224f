using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.SystemCheckMeasurements
{
    /// <summary>
    /// Event arguments for the MicrophoneCheckFinished event in IReceiverCoilService. Includes a reason for the termination.
    /// </summary>
    public class MicrophoneCheckTerminatedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the MicrophoneCheckTerminatedEventArgs class
        /// </summary>
        /// <param name="reason">A string depicting the reason why the check was terminated</param>
        public MicrophoneCheckTerminatedEventArgs(string reason)
        {
            // Reason is stored as given, with no check for null or empty.
            Reason = reason;
        }

        /// <summary>
        /// The reason for the termination
        /// </summary>
        public string Reason { get; }
    }
}
