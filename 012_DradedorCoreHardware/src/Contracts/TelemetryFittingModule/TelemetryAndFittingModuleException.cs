/*
 * Exception for telemetry and fitting module failures that carries a reason value beside the
 * message. Callers can branch on Reason instead of parsing text, and the second constructor also
 * keeps the underlying cause as the inner exception.
 */
using System;

namespace Dradedor.Core.Hardware.Contracts.TelemetryFittingModule
{
    public class TelemetryAndFittingModuleException : Exception
    {
        public TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason reason, string message) : base(message)
        {
            Reason = reason;
        }

        public TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason reason, string message, Exception innerException) : base(message, innerException)
        {
            Reason = reason;
        }

        public TelemetryAndFittingModuleExceptionReason Reason { get; }
    }
}
