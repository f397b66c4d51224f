namespace Dradedor.Core.Pift
{
    /// <summary>
    /// Describes telemetry signal ranges.
    /// </summary>
    public enum TelemetrySignalRange
    {
        /// <summary>
        /// Telemetry signal range between +- 688µV.
        /// </summary>
        PlusMinus688microV = 0,

        /// <summary>
        /// Telemetry signal range between +- 1375µV.
        /// </summary>
        PlusMinus1375microV = 1,

        /// <summary>
        /// Telemetry signal range between +- 2750µV.
        /// </summary>
        PlusMinus2750microV = 2,

        /// <summary>
        /// Telemetry signal range between +- 5500µV.
        /// </summary>
        PlusMinus5500microV = 3,

        /// <summary>
        /// Telemetry signal range between 0 and 8800mV.
        /// </summary>
        ZeroTo8800milliV = 4,

        /// <summary>
        /// Telemetry signal range between 0 and 4400mV.
        /// </summary>
        ZeroTo4400milliV = 5,

        /// <summary>
        /// Telemetry signal range between 0 and 2200mV.
        /// </summary>
        ZeroTo2200milliV = 6,

        /// <summary>
        /// Telemetry signal range between 0 and 1100mV.
        /// </summary>
        ZeroTo1100milliV = 7,

        /// <summary>
        /// Telemetry signal range between 0 and 550mV.
        /// </summary>
        ZeroTo550milliV = 8,

        /// <summary>
        /// Telemetry signal range between 0 and 818mV.
        /// </summary>
        PiftOnlyZeroTo818milliV = 9,

        /// <summary>
        /// Telemetry signal range between 0 and 6546mV.
        /// </summary>
        PiftOnlyZeroTo6546milliV = 10,

        // The ranges under the names the Hardware telemetry commands use (by their voltage span).
        OneAndTwoPointTwoVolts = ZeroTo8800milliV,
        OneAndTwoPointTwoVoltsWithModifiedProtTime = ZeroTo4400milliV,
        OneAndTwoPointTwoVoltsWithMostModifiedProtTime = ZeroTo2200milliV,
        OneAndTwoPointTwoVoltsWithMaxModifiedProtTime = ZeroTo1100milliV,
        FourPointFourVolts = ZeroTo550milliV,

        Square0400Mv = 11,
        Square2000Mv = 12,
        RMaxDiv2 = Square0400Mv
    }
}
