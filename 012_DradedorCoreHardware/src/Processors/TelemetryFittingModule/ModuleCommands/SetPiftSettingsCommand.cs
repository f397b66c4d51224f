/*
 * Builds a three-byte payload for the SET_PIFT_SETTINGS control command and refuses to run while
 * the module is in Error mode.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    /// <summary>
    /// Provides access to the SET_PIFT_SETTINGS command.
    /// </summary>
    internal class SetPiftSettingsCommand : ControlCommand
    {
        private readonly byte[] commandData;

        public SetPiftSettingsCommand(bool isSymmetricalTriphasicPulse, byte startIndexResultPreprocessing, byte stopIndexResultPreprocessing) : base(TelemetryModuleCommands.CmdSetPiftSettings)
        {
            commandData = new byte[3];
            // The triphasic flag uses bit 7 of the first byte and the other seven bits are always
            // 0, so the byte is either 0x80 or 0x00.
            commandData[0] = (byte) (isSymmetricalTriphasicPulse ? 0b1000_0000 : 0b0000_0000);
            // Start and stop indices are sent as given with no range or order check, so a start
            // above the stop passes through unchanged.
            commandData[1] = startIndexResultPreprocessing;
            commandData[2] = stopIndexResultPreprocessing;
        }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            if (mode == Mode.Error) throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        protected override byte[] GetCommandData()
        {
            return commandData;
        }
    }
}
