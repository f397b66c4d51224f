/*
 * Fetches the implant ID and static information as decoded by the module, using identifier 56.
 * Execute builds a write plus a fixed-length read once and repeats it, reading the busy bit and
 * decoding status from the first payload byte each time, until busy clears. Only the last payload
 * reaches ProcessResponse, which checks the status when asked and copies the static bytes into
 * Stat.
 */
using Dradedor.Core.Utility.Logging;
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class ReturnDecodedIdAndStaticInformationReadFromImplantCommand : ResponseControlCommand
    {
        private readonly bool isDp40Pp;
        private readonly bool throwIfNotAbleToDecode;

        /// <summary>
        /// Holds the static bytes of the last payload: 9 for DP40 PP, otherwise 25; it is null
        /// until Execute completes.
        /// </summary>
        public byte[] Stat { get; private set; }

        /// <summary>
        /// The decoding status value that counts as success.
        /// </summary>
        private const int DecodedImplantResponseSuccessfully = 1;
        private const int LengthStatDp40Pp = 9;

        /// <summary>
        /// Both values are updated on every poll; after Execute returns, IsBusy is false and
        /// SuccessOfDecoding holds the last reported code (0-7).
        /// </summary>
        public bool IsBusy { get; private set; }
        public int SuccessOfDecoding { get; private set; }

        public ReturnDecodedIdAndStaticInformationReadFromImplantCommand(bool isDp40Pp, bool throwIfNotAbleToDecode)
            : base(56)
        {
            this.isDp40Pp = isDp40Pp;
            this.throwIfNotAbleToDecode = throwIfNotAbleToDecode;
        }

        public override void Execute(II2cSocket i2cSocket, System.Threading.CancellationToken cancellationToken = default)
        {
            var i2CCommand = TransformControlCommandToI2C();

            // Sending the control command to the AMS43xx with I2C.
            // should be executed first as soon as the 'power-up' time was flown
            byte[] response;
            // Polling ends only when the busy bit clears or when an I2C call, a short result list
            // or a short reply throws.
            do
            {
                var commandResult = i2cSocket.Execute(i2CCommand, cancellationToken);
                // Checked here, unlike in the base Execute, so a missing read result raises a
                // TelemetryCommandException.
                if (commandResult == null || commandResult.Count < 2)
                    throw new TelemetryCommandException("Did not receive any or too less results from the telemetry and fitting module.", TelemetryCommandExceptionReason.TooLessDatafromTelemetryAndFittingModuleReceived);

                byte[] responseBuffer = commandResult[1].Data.GetValueOrDefault();  // second element contains the I2C data
                response = GetResponse(responseBuffer);

                ReadFirstByteOfResponse(response);
            } while (IsBusy);

            ProcessResponse(response);
        }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag) { /* no pre-conditions */ }

        protected override void ProcessResponse(byte[] response)
        {
            // When throwIfNotAbleToDecode is false, a failed decode still fills Stat from whatever
            // bytes arrived.
            if (throwIfNotAbleToDecode && SuccessOfDecoding != DecodedImplantResponseSuccessfully)
            {
                throw new TelemetryCommandException("Implant information cannot be decoded properly.", TelemetryCommandExceptionReason.UnableToDecodeImplantResponse);
            }

            Stat = isDp40Pp ? new byte[LengthStatDp40Pp] : new byte[25];
            // Skips the status byte; the read lengths leave exactly enough: 14 - 4 = 10 bytes for
            // 1 + 9, and 30 - 4 = 26 for 1 + 25.
            Buffer.BlockCopy(response, 1, Stat, 0, Stat.Length);
        }

        protected override byte[] GetCommandData() => Array.Empty<byte>();

        protected override IReadOnlyList<I2cCmdBase> TransformControlCommandToI2C()
        {
            var writeCommand = base.TransformControlCommandToI2C();

            var commandResponse = new List<I2cCmdBase>();
            commandResponse.AddRange(writeCommand);

            // The length includes the two leading and two trailing bytes that GetResponse removes.
            int responseLength = isDp40Pp ? 14 : 30;

            // Before sending this command, it is necessary to power up the auto id.
            // max time to execute should be 3 ms, pausing gives the implant some time to respond
            var readCommand = new I2cCmdRead(ezairoTelemetryAndFittingModuleAddress, responseLength, true, TimeSpan.FromMilliseconds(1));

            commandResponse.Add(readCommand);
            return commandResponse;
        }

        private void ReadFirstByteOfResponse(byte[] response)
        {
            // Bit 7 is busy and bits 2-0 are the decoding status, while bits 6-3 are ignored; e.g.
            // 0x81 keeps polling, and 0x01 ends it with success.
            this.IsBusy = ((0b1000_0000 & response[0]) >> 7) == 1;
            this.SuccessOfDecoding = (0b0111 & response[0]);

            log.Debug($"IsBusy: {IsBusy} | SuccessOfDecoding value: {SuccessOfDecoding}");           
        }

        static readonly ILogger log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
