/*
 * Reasons attached to a telemetry and fitting module failure, from error mode through a failed
 * reboot.
 */
namespace Dradedor.Core.Hardware.Contracts.TelemetryFittingModule
{
    public enum TelemetryAndFittingModuleExceptionReason
    {
        ErrorMode,
        CommandExecutionError,
        PreconditionsError,
        ImplantIdVerificationFailed,
        RebootFailed,
    }
}
