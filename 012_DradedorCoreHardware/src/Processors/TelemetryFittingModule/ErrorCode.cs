/*
 * Module error bit flags, bits 0 to 7, combinable; for example 0x21 is InvalidI2CFrame together
 * with LowBatteryWarning.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule
{
    [Flags]
    internal enum ErrorCode
    {
        None = 0,
        InvalidI2CFrame = 1 << 0,
        UnknownControlCommand = 1 << 1,
        FullControlCommandQueue = 1 << 2,
        InvalidControlCommand = 1 << 3,
        KeepAliveTimeout = 1 << 4,
        LowBatteryWarning = 1 << 5,
        I2CMasterModeError = 1 << 6,
        ExecutionError = 1 << 7
    }
}
