using Dradedor.Core.Utility.Logging;
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    /// <summary>
    /// Command 62: reads the module's error flags, one per bit of the first payload byte, into an
    /// ErrorCode flag set.
    /// </summary>
    internal class ReturnErrorInformationCommand : ResponseControlCommand
    {
        private const byte errorInformationCommandIdentifier = 62;

        public ReturnErrorInformationCommand()
            : base(62)
        { }

        public ErrorCode Error { get; private set; }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag) { /* no pre-conditions */ }

        protected override byte[] GetCommandData() => Array.Empty<byte>();

        protected override void ProcessResponse(byte[] response)
        {
            // Bit layout from MSB: IIF, UCC, FCQ, ICC, KAT, LBW, IME, EXE.
            bool IIF = ToBool((response[0] & 0b10000000) >> 7); // invalid I2C frame
            bool UCC = ToBool((response[0] & 0b01000000) >> 6); // unknown control command (unknown different from invalid: the command identifier is documented but was not implemented in the used ezairo version)
            bool FCQ = ToBool((response[0] & 0b00100000) >> 5); // full control command queue
            bool ICC = ToBool((response[0] & 0b00010000) >> 4); // invalid control command
            bool KAT = ToBool((response[0] & 0b00001000) >> 3); // keep alive time-out . control command not received within required time -> some times this kind of error and must be ignored and cleared
            bool LBW = ToBool((response[0] & 0b00000100) >> 2); // low battery warning
            bool IME = ToBool((response[0] & 0b00000010) >> 1); // I2c master mode error
            bool EXE = ToBool((response[0] & 0b00000001)); // execution error when the fw has encountered an internal error -> the ASIC stops execution

            // Reset first so a reused instance does not keep flags from an earlier read.
            Error = ErrorCode.None;
            if (EXE) Error |= ErrorCode.ExecutionError;
            if (FCQ) Error |= ErrorCode.FullControlCommandQueue;
            if (IME) Error |= ErrorCode.I2CMasterModeError;
            if (ICC) Error |= ErrorCode.InvalidControlCommand;
            if (IIF) Error |= ErrorCode.InvalidI2CFrame;
            if (KAT) Error |= ErrorCode.KeepAliveTimeout;
            if (LBW) Error |= ErrorCode.LowBatteryWarning;
            if (UCC) Error |= ErrorCode.UnknownControlCommand;

            log.Debug($"Result of command {errorInformationCommandIdentifier} (ReturnErrorInformationCommand): IIF={IIF}, UCC={UCC}, FCQ={FCQ}, ICC={ICC}, " +
                $"KAT={KAT}, LBW={LBW}, IME={IME}, EXE={EXE}");
        }

        protected override IReadOnlyList<I2cCmdBase> TransformControlCommandToI2C()
        {
            var writeCommand = base.TransformControlCommandToI2C();

            var commandResponse = new List<I2cCmdBase>();
            commandResponse.AddRange(writeCommand);

            //Status information = 1 byte, module information = 3 bytes and error information = 1 byte => in total 5 bytes.
            // the error response needs more than 5 ms, thus the delay should be 10 to remain some time reserve
            var readCommand = new I2cCmdRead(ezairoTelemetryAndFittingModuleAddress, 1 + 3 + 1, true, TimeSpan.FromMilliseconds(10));

            commandResponse.Add(readCommand);
            return commandResponse;
        }

        static readonly ILogger log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
