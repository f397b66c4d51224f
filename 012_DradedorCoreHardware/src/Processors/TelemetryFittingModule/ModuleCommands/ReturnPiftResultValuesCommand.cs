/*
 * Reads the results of a PIFT sequence series (command 0x35) and converts them to voltages. The
 * read length is sized from the expected result count. The reply's status byte gives the busy flag
 * and a 9-bit count, and the bytes after it pack two 12-bit values into every three bytes. Values
 * are parsed only when the request asked to return and reset the buffer and the module is no
 * longer busy. Each raw value is checked against the module's error codes, then scaled by the
 * signal range and the averaging window.
 */
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;
using Dradedor.Core.Pift;
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class ReturnPiftResultValuesCommand : ResponseControlCommand
    {
        private readonly bool returnAndResetResultBuffer;
        /// <summary>
        /// Used only to size the read; the result arrays are sized by the count the module reports.
        /// </summary>
        private readonly int expectedResultCount; // expected results
        private readonly TelemetrySignalRange telemetrySignalRange;

        /// <summary>
        /// Bounds of the averaging window within the 256 sampling points; samples outside it shrink
        /// the scaling divisor.
        /// </summary>
        private readonly int startIdxMean;
        private readonly int stopIdxMean;

        /// <summary>
        /// Reserved 12-bit values that the module returns instead of a measurement; each one raises
        /// a TelemetryCommandException with its own reason.
        /// </summary>
        private const int PiftErrorNoCoilSignal = 2049;
        private const int PiftErrorNoImplantResponse = 2050;
        private const int PiftErrorInvalidImplantResponse = 2051;
        private const int PiftErrorDuringDecodingImplantResponse = 2052;
        private const int PiftErrorDuringPreProcessingResult = 2053;
        private const int PiftNoResultValue = 4095;

        /// <summary>
        /// Half-span voltage V per range: converted values run from -V at raw 0 up to +V when the
        /// raw value equals the divisor.
        /// </summary>
        private static readonly IReadOnlyDictionary<TelemetrySignalRange, double> telemetrySignalRangeVoltages =
           new Dictionary<TelemetrySignalRange, double>
           {
                    {TelemetrySignalRange.FourPointFourVolts,    0.55},
                    {TelemetrySignalRange.OneAndTwoPointTwoVoltsWithMaxModifiedProtTime,    1.1},
                    {TelemetrySignalRange.OneAndTwoPointTwoVoltsWithMostModifiedProtTime,      2.2},
                    {TelemetrySignalRange.OneAndTwoPointTwoVoltsWithModifiedProtTime,      4.4},
                    {TelemetrySignalRange.OneAndTwoPointTwoVolts, 8.8}
           };

        private readonly byte[] commandData;

        public ReturnPiftResultValuesCommand(bool returnAndResetResultBuffer, int expectedResultCount, TelemetrySignalRange telemetrySignalRange, int startIdxMean, int stopIdxMean)
            : base(0x35)
        {
            this.returnAndResetResultBuffer = returnAndResetResultBuffer;
            this.expectedResultCount = expectedResultCount;
            this.telemetrySignalRange = telemetrySignalRange;
            this.startIdxMean = startIdxMean;
            this.stopIdxMean = stopIdxMean;

            // Bit 7 asks the module to return and then reset its result buffer; without it,
            // ProcessResponse parses no values.
            commandData = returnAndResetResultBuffer ? new byte[] { 0b1000_0000 } : new byte[] { 0b0000_0000 };
        }

        /// <summary>
        /// Both arrays have the reported count's length, and entries that are not parsed stay 0.
        /// </summary>
        public double[] Voltages { get; private set; }
        public int[] Raw { get; private set; }
        public bool IsBusy { get; private set; }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag) { /* no pre-conditions */ }

        protected override byte[] GetCommandData() => commandData;

        protected override IReadOnlyList<I2cCmdBase> TransformControlCommandToI2C()
        {
            var writeCommand = base.TransformControlCommandToI2C();

            float results = (float)expectedResultCount;
            // Three bytes carry two results, plus six framing bytes: two leading, status, count
            // low byte and two trailing. E.g. 5 expected results give 6 + 3 * 3 = 15 bytes, which
            // leaves 11 after GetResponse.
            int resultsToReceive = 6 + (int)Math.Ceiling(results / 2) * 3;

            var commandResponse = new List<I2cCmdBase>();
            commandResponse.AddRange(writeCommand);

            //status = 1 byte, count of results = 2 bytes, 2 results = 3 bytes
            // It takes `~5.8 ms` to process 24 bits on the 8051 microcontroller (with optimized assembler code) with a 24 MHz clock.
            // Thus it is sufficient to wait a bit shorter than 5.8 ms. The communication over I2C will synchronize it anyway.
            var readCommand = new I2cCmdRead(ezairoTelemetryAndFittingModuleAddress, resultsToReceive, true, TimeSpan.FromMilliseconds(1));

            commandResponse.Add(readCommand);
            return commandResponse;
        }

        protected override void ProcessResponse(byte[] response)
        {
            this.IsBusy = ToBool((response[0] & 0b10000000) >> 7); // busy bit
            // Bit 0 of the status byte is the ninth bit of the count: status 0x01 with count byte
            // 0x04 gives 256 + 4 = 260.
            int resultCount2 = ((response[0] & 0b00000001) << 8) + response[1];
            this.Voltages = new double[resultCount2];
            this.Raw = new int[resultCount2];

            int result = 0;
            // If any of these conditions is false, the arrays remain all zeros of the reported
            // length.
            if ((this.returnAndResetResultBuffer == true) && (this.IsBusy == false) && (resultCount2 > 0))
            {
                for (int i = 2; i < response.Length; i = i + 3) // read all the received results
                {
                    // Split the first Melody PIFT value out of the three bytes and convert it into a voltage.
                    int piftResult1 = (response[i] << 4) + ((response[i + 1] & 0b11110000) >> 4);
                    // The second value is the low nibble of the middle byte followed by the third
                    // byte; e.g. AB CD EF yields 0xABC (2748) and 0xDEF (3567).
                    int piftResult2 = ((response[i + 1] & 0b00001111) << 8) + response[i + 2];
                    
                    // The count guards keep the padding value of an odd count out of the arrays
                    // and stop filling once the reported count is reached; e.g. 5 results read
                    // from three groups leave the sixth value unused.
                    if (result<resultCount2)
                    {
                        this.Raw[result] = piftResult1;
                        this.Voltages[result++] = CalculateVoltageFromMeasurement(telemetrySignalRange, piftResult1, startIdxMean, stopIdxMean);
                    }
                    if (result < resultCount2)
                    {
                        this.Raw[result] = piftResult2;
                        this.Voltages[result++] = CalculateVoltageFromMeasurement(telemetrySignalRange, piftResult2, startIdxMean, stopIdxMean);
                    }
                }
            }
        }

        /// <summary>Converts the PIFT result(12 bit integer) into a voltage.Send for each ASIC bin setting</summary>
        /// <param name="signalRange">The signal range.</param>
        /// <param name="piftResult">The PIFT result.</param>
        /// <param name="startIdxMean">The start sampling point</param>
        /// <param name="stopIdxMean">The stop sampling point</param>
        private static double CalculateVoltageFromMeasurement(TelemetrySignalRange signalRange, int piftResult, int startIdxMean, int stopIdxMean)
        {
            // 256 Sampling Points
            int stopIndexPreprocessing = 256 - 1; // start and stop 
            int startIndexPreprocessing = 0; // start and stop 
            // Counts the sampling points outside the window: e.g. startIdxMean 16 and stopIdxMean
            // 239 leave (255 - 239) + 16 = 32.
            int totalIgnoredSamplingPoints = (stopIndexPreprocessing - stopIdxMean) + (startIdxMean - startIndexPreprocessing);
            // Each ignored point lowers the full-scale divisor of 2048 by 8, so 32 ignored points
            // give 2048 - 256 = 1792.
            int correction8Divider = (totalIgnoredSamplingPoints) * 8;

            // Error codes are checked before any range lookup, so a reserved value throws even for
            // an unlisted range.
            switch (piftResult)
            {
                case PiftErrorNoCoilSignal:
                    throw new TelemetryCommandException($"The {nameof(ReturnPiftResultValuesCommand)} responded with an error", TelemetryCommandExceptionReason.NoCoilSignal);
                case PiftErrorNoImplantResponse:
                    throw new TelemetryCommandException($"The {nameof(ReturnPiftResultValuesCommand)} responded with an error", TelemetryCommandExceptionReason.NoImplantResponse);
                case PiftErrorInvalidImplantResponse:
                    throw new TelemetryCommandException($"The {nameof(ReturnPiftResultValuesCommand)} responded with an error", TelemetryCommandExceptionReason.InvalidImplantResponse);
                case PiftErrorDuringDecodingImplantResponse:
                    throw new TelemetryCommandException($"The {nameof(ReturnPiftResultValuesCommand)} responded with an error", TelemetryCommandExceptionReason.UnableToDecodeImplantResponse);
                case PiftErrorDuringPreProcessingResult:
                    throw new TelemetryCommandException($"The {nameof(ReturnPiftResultValuesCommand)} responded with an error", TelemetryCommandExceptionReason.UnableToPreProcessResult);
                case PiftNoResultValue:
                    throw new TelemetryCommandException($"The {nameof(ReturnPiftResultValuesCommand)} responded with an error", TelemetryCommandExceptionReason.NoPiftResultValue);
            }

            switch (signalRange)
            {
                // E.g. with window 0-255 (divisor 2048) and V = 8.8, raw 1024 gives 1024 * 17.6 /
                // 2048 - 8.8 = 0.
                case TelemetrySignalRange.OneAndTwoPointTwoVolts:
                    // rescaling the 12bit value into a double value with voltage
                    return (piftResult * (2.0 * telemetrySignalRangeVoltages[signalRange] / (2048 - correction8Divider))) - telemetrySignalRangeVoltages[signalRange];
                // Same scaling as above, where only V from the table differs; e.g.
                // FourPointFourVolts with raw 2048 and divisor 2048 gives 2048 * 1.1 / 2048 - 0.55
                // = 0.55.
                case TelemetrySignalRange.OneAndTwoPointTwoVoltsWithMaxModifiedProtTime:
                case TelemetrySignalRange.OneAndTwoPointTwoVoltsWithMostModifiedProtTime:
                case TelemetrySignalRange.OneAndTwoPointTwoVoltsWithModifiedProtTime:
                case TelemetrySignalRange.FourPointFourVolts:
                    // rescaling the 12bit value into a double value with voltage
                    return (piftResult * (2.0 * telemetrySignalRangeVoltages[signalRange] / (2048 - correction8Divider))) - telemetrySignalRangeVoltages[signalRange];
                // A range not listed here throws before any table lookup is attempted.
                default:
                    throw new ArgumentOutOfRangeException(nameof(signalRange), signalRange, null);
            }
        }        
    }
}
