/*
 * Exception for failed telemetry commands with a reason value; its constructor takes the message
 * first and the reason second.
 */
using System;

namespace Dradedor.Core.Hardware.Contracts.TelemetryFittingModule
{
    public class TelemetryCommandException : Exception
    {
        public TelemetryCommandException(string message, TelemetryCommandExceptionReason reason) : base(message)
        {
            Reason = reason;
        }

        public TelemetryCommandExceptionReason Reason { get; }
    }
}
