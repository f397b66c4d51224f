/*
 * Builds the one-byte payload of the set-idle-mode control command from a protocol format value
 * and refuses to run while the module is in Error mode.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class SetIdleModeAndSettingsCommand : ControlCommand
    {
        private readonly byte[] commandData;

        public SetIdleModeAndSettingsCommand(byte dataProtocolFormat)
            : base(TelemetryModuleCommands.CmdSetIdleModeAndSettings)
        {
            // Only the low three bits are kept, so 0b1101 (13) becomes 0b101 (5) and higher bits
            // are dropped without notice.
            commandData = new[] { (byte)(dataProtocolFormat & 0b00000111) };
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
