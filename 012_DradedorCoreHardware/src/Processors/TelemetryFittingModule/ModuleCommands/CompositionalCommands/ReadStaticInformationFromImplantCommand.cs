/*
 * Reads ID and static information from the implant in three steps on one socket: start the read,
 * poll until the module leaves BUSY, then fetch the decoded result. The subcommands are made once
 * in the constructor, so an instance repeats the same settings on every run. SuccessOfDecoding and
 * Stat are taken from the decode command after each Execute. Until then they keep their defaults
 * of 0 and null.
 */
using System.Reflection;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Logging;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands.CompositionalCommands
{
    internal class ReadStaticInformationFromImplantCommand : ITelemetryAndFittingModuleCommand
    {
        private static readonly ILogger log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ReadIdAndStaticInformationFromImplantCommand readIdAndStaticInformationFromImplantCommand;
        private readonly ReturnDecodedIdAndStaticInformationReadFromImplantCommand returnDecodedIdAndStaticInformationReadFromImplantCommand;

        private readonly PollUntilNotBusyCommand pollUntilNotBusyCommand;

        public ReadStaticInformationFromImplantCommand(bool selectPowerUpSequence, bool isDp40Pp, bool throwIfNotAbleToDecode)
        {
            // selectPowerUpSequence goes only to the read step, while isDp40Pp and
            // throwIfNotAbleToDecode go only to the decode step.
            readIdAndStaticInformationFromImplantCommand = new ReadIdAndStaticInformationFromImplantCommand(selectPowerUpSequence);
            returnDecodedIdAndStaticInformationReadFromImplantCommand = new ReturnDecodedIdAndStaticInformationReadFromImplantCommand(isDp40Pp, throwIfNotAbleToDecode);

            pollUntilNotBusyCommand = TelemetryCommandsFactory.CreateWaitUntilNotBusy();
        }

        public int SuccessOfDecoding { get; private set; }
        public byte[] Stat { get; private set; }

        public void Execute(II2cSocket i2cSocket, CancellationToken cancellationToken = default(CancellationToken))
        {
            readIdAndStaticInformationFromImplantCommand.Execute(i2cSocket, cancellationToken);

            // The decoded result is requested only after polling sees the module idle. If polling
            // throws, decoding is never asked for and both properties keep the previous run's
            // values.
            pollUntilNotBusyCommand.Execute(i2cSocket, cancellationToken);

            returnDecodedIdAndStaticInformationReadFromImplantCommand.Execute(i2cSocket, cancellationToken);

            SuccessOfDecoding = returnDecodedIdAndStaticInformationReadFromImplantCommand.SuccessOfDecoding;
            Stat = returnDecodedIdAndStaticInformationReadFromImplantCommand.Stat;
        }

        /// <summary>
        /// All three subcommands are checked, matching the three steps that Execute sends.
        /// </summary>
        public void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            readIdAndStaticInformationFromImplantCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
            returnDecodedIdAndStaticInformationReadFromImplantCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
            pollUntilNotBusyCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
        }
    }
}
