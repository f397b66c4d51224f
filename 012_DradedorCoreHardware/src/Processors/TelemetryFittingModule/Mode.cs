/*
 * Module operating modes; Error is zero, so default(Mode) equals Error.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule
{
    internal enum Mode
    {
        Error = 0x00,
        Idle = 0x01,
        Telemetry = 0x02,
        Fitting = 0x03
    }
}
