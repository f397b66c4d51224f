/*
 * Queries command 0x3f for the module's firmware version and stores it as a dotted string. The
 * header carries no data, and a 7-byte read follows after a 10 ms pause. After two bytes are
 * trimmed at each end, three payload bytes remain, read as major, minor and build.
 */
using Dradedor.Core.Utility.Logging;
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class ReturnModuleInformationCommand : ResponseControlCommand
    {
        public ReturnModuleInformationCommand()
            : base(0x3f)
        { }

        public string Version { get; private set; }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag) { /* no pre-conditions */ }

        protected override byte[] GetCommandData() => new byte[] { };

        protected override void ProcessResponse(byte[] response)
        {
            // Each byte sits in the lowest position of a four-byte buffer, so on little-endian
            // hosts the number equals the byte; e.g. payload 02-05-11 gives Version 2.5.17.
            UInt32 mainVersion = BitConverter.ToUInt32(new byte[] { response[0], 0, 0, 0 }, 0);
            UInt32 subVersion = BitConverter.ToUInt32(new byte[] { response[1], 0, 0, 0 }, 0);
            UInt32 build = BitConverter.ToUInt32(new byte[] { response[2], 0, 0, 0 }, 0);

            // The whole payload is logged, but only its first three bytes are parsed.
            log.Debug($"Module information Response:{BitConverter.ToString(response)} MJR:{mainVersion} MNR:{subVersion} BLD:{build}");

            Version = $"{mainVersion}.{subVersion}.{build}";
        }

        protected override IReadOnlyList<I2cCmdBase> TransformControlCommandToI2C()
        {
            var writeCommand = base.TransformControlCommandToI2C();

            var commandResponse = new List<I2cCmdBase>();
            commandResponse.AddRange(writeCommand);

            // execution time of a controll command aka ASIC emulation time should be 4.6 ms at maximum
            // for 1 step in the sequencer, so lets give 10 ms reserve to be on the save side
            var readCommand = new I2cCmdRead(ezairoTelemetryAndFittingModuleAddress, 3 + 3 + 1, true, TimeSpan.FromMilliseconds(10));

            commandResponse.Add(readCommand);
            return commandResponse;
        }

        static readonly ILogger log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
