/*
 * Requests the module's status repeatedly until it reports not busy. It gives up with a StillBusy
 * TelemetryCommandException after 30 reads that all show busy. Each round uses a fresh status
 * command and logs its flags. When the error flag is set, that round also sends an
 * error-information read. The class keeps no state between calls.
 */
using System.Reflection;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;
using Dradedor.Core.Utility.Logging;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands.CompositionalCommands
{
    /// <summary>
    /// Polls the module until not in BUSY mode.
    /// </summary>
    internal class PollUntilNotBusyCommand : ITelemetryAndFittingModuleCommand
    {
        private static readonly ILogger log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The limit is a count of status reads, not a time. No wait is made between reads, so the
        /// total duration depends only on each bus round trip.
        /// </summary>
        private const int numberOfRetries = 30;

        public void Execute(II2cSocket i2cSocket, CancellationToken cancellationToken = default(CancellationToken))
        {
            log.Debug("STARTED polling for not BUSY.");
            // lastState starts false and is overwritten every round, so the throw below depends
            // only on the final status read.
            bool lastState = false;
            for (int i = 0; i < numberOfRetries; i++)
            {
                ReturnStatusInformationCommand returnStatusInformationCommand = TelemetryCommandsFactory.CreateReturnStatusInformationCommand();
                returnStatusInformationCommand.Execute(i2cSocket, cancellationToken);

                log.Debug(string.Format("Status information E:{0} B:{1} CCQW:{2} Mode:{3}",
                            returnStatusInformationCommand.HasError, returnStatusInformationCommand.IsBusy,
                            returnStatusInformationCommand.ControlCommandQueueWarning,
                            returnStatusInformationCommand.Mode));

                if (returnStatusInformationCommand.HasError)
                {
                    // Just for debugging purposes
                    ReturnErrorInformationCommand er = TelemetryCommandsFactory.CreateReturnErrorInformationCommand();
                    er.Execute(i2cSocket, cancellationToken);
                }

                lastState = returnStatusInformationCommand.IsBusy;
                if (false == lastState)
                {
                    break;
                }
            }
            log.Debug("STOPPED polling for not BUSY.");

            // For example, busy on reads 1 to 29 and idle on read 30 ends the loop without
            // throwing, while busy on all 30 reads throws.
            if (lastState == true) throw new TelemetryCommandException("Timeout to exit BUSY state has expired. Aborting.", TelemetryCommandExceptionReason.StillBusy);
        }

        public void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            // Polling can send both status and error requests, so the preconditions of both
            // command types are checked.
            var returnStatusInformationCommand = TelemetryCommandsFactory.CreateReturnStatusInformationCommand();
            returnStatusInformationCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);

            var returnErrorInformationCommand = TelemetryCommandsFactory.CreateReturnErrorInformationCommand();
            returnErrorInformationCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
        }
    }
}
