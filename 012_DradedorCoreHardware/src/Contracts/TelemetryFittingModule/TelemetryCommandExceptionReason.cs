/*
 * Reasons a telemetry command can fail, ranging from too little data received and a busy module to
 * bad implant responses and a missing PIFT result.
 */
namespace Dradedor.Core.Hardware.Contracts.TelemetryFittingModule
{
    public enum TelemetryCommandExceptionReason
    {
        TooLessDatafromTelemetryAndFittingModuleReceived,
        StillBusy,
        NoCoilSignal,
        NoImplantResponse,
        InvalidImplantResponse,
        UnableToDecodeImplantResponse,
        UnableToPreProcessResult,
        NoPiftResultValue,
    }
}
