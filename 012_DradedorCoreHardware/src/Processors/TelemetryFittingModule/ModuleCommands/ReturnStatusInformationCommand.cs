using Dradedor.Core.Utility.Logging;
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    /// <summary>
    /// Command 0x3D: reads mode, busy, error and queue warning flags plus the index of the current
    /// or last control command.
    /// </summary>
    internal class ReturnStatusInformationCommand : ResponseControlCommand
    {
        public ReturnStatusInformationCommand()
            : base(0x3d)
        { }

        public uint CurrentlyOrLastIndexExecutedControlCommand { get; private set; }

        // when a set control command pauses it indicates that the control command queue has more than 10 entries remaining for processing
        public bool ControlCommandQueueWarning { get; private set; }

        public Mode Mode { get; private set; }

        public bool IsBusy { get; private set; }
        public bool HasError { get; private set; }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag) { /* no pre-conditions */  }

        protected override void ProcessResponse(byte[] response)
        {
            // Bit 6 error, bit 4 busy, bit 3 queue warning, bits 1..0 mode; bits 7 and 5 are
            // ignored.
            HasError = ToBool((response[0] & 0b0100_0000) >> 6);
            IsBusy = ToBool((response[0] & 0b00010000) >> 4);
            ControlCommandQueueWarning = ToBool((response[0] & 0b00001000) >> 3);
            Mode = ToMode(response[0] & 0b00000011);

            log.Debug($"Status information Response:{BitConverter.ToString(response)} E:{HasError} B:{IsBusy} CCQW:{ControlCommandQueueWarning} Mode:{Mode}");

            // The second payload byte is widened to an unsigned value 0..255.
            CurrentlyOrLastIndexExecutedControlCommand = BitConverter.ToUInt32(new byte[] { response[1], 0, 0, 0 }, 0);
        }

        protected override IReadOnlyList<I2cCmdBase> TransformControlCommandToI2C()
        {
            var writeCommand = base.TransformControlCommandToI2C();

            var commandResponse = new List<I2cCmdBase>();
            commandResponse.AddRange(writeCommand);

            // Status information = 1 byte, module information = 3 bytes and CRC code = 2 bytes => in total 6 bytes.
            // 4.5 ms (formula where ASIC emulation is described in ams AMS43xx functional spec. for a 24 MHz clock)
            // waiting 10 ms to be on the save side
            var readCommand = new I2cCmdRead(ezairoTelemetryAndFittingModuleAddress, 1 + 3 + 2, true, TimeSpan.FromMilliseconds(10));

            commandResponse.Add(readCommand);
            return commandResponse;
        }

        protected override byte[] GetCommandData() => new byte[] { };

        /// <summary>
        /// Every 2 bit value is mapped, so the default is reached only by values outside 0..3.
        /// </summary>
        private static Mode ToMode(int mode)
        {
            switch (mode)
            {
                case 0b00000000:
                    return Mode.Error;
                case 0b00000001:
                    return Mode.Idle;
                case 0b00000010:
                    return Mode.Telemetry;
                case 0b00000011:
                    return Mode.Fitting;
                default:
                    throw new ArgumentException($"Can not convert value {mode} to {nameof(Mode)} enum");
            }
        }

        static readonly ILogger log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
