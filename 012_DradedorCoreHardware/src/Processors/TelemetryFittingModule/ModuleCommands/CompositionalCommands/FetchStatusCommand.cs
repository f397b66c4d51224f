/*
 * Reads the module's status and, only when that status reports an error, follows it with a
 * separate error-information read. Mode, ErrorFlag and Error are overwritten on each Execute and
 * reflect only the latest call. Both subcommands are created once in the constructor and reused on
 * every run.
 */
using System.Reflection;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Logging;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands.CompositionalCommands
{
    /// <summary>
    /// Provides access to ReturnStatusInformation command.
    /// </summary>
    internal class FetchStatusCommand : ITelemetryAndFittingModuleCommand
    {
        private static readonly ILogger log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ReturnStatusInformationCommand returnStatusInformationCommand;
        private readonly ReturnErrorInformationCommand returnErrorInformationCommand;

        public FetchStatusCommand()
        {
            returnStatusInformationCommand = TelemetryCommandsFactory.CreateReturnStatusInformationCommand();
            returnErrorInformationCommand = TelemetryCommandsFactory.CreateReturnErrorInformationCommand();
        }

        public Mode Mode { get; private set; }
        public bool ErrorFlag { get; private set; }
        public ErrorCode Error { get; private set; }

        public void Execute(II2cSocket i2cSocket, CancellationToken cancellationToken = default(CancellationToken))
        {
            returnStatusInformationCommand.Execute(i2cSocket);

            Mode = returnStatusInformationCommand.Mode;
            ErrorFlag = returnStatusInformationCommand.HasError;

            // The error read adds a second bus exchange, so it is made only when the status flags
            // an error.
            if (returnStatusInformationCommand.HasError)
            {
                log.Debug("Error occured, reading error code...");

                returnErrorInformationCommand.Execute(i2cSocket);

                Error = returnErrorInformationCommand.Error;
                log.Debug(string.Format("Error occured: {0}", Error));
            }
            else
            {
                // Error is reset to None when no error is flagged, so a code from an earlier
                // Execute does not linger. For example, an error on the first call followed by a
                // clean second call leaves Error at None.
                Error = ErrorCode.None;
            }
        }

        /// <summary>
        /// Both subcommands are checked even though the error read runs only on error, so the check
        /// passes only if either one could be sent.
        /// </summary>
        public void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            returnStatusInformationCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
            returnErrorInformationCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
        }
    }
}
