/*
 * Packs two telemetry settings into a 24-bit word and sends its three bytes as the payload of the
 * set-telemetry-mode control command. Execution is refused when the data protocol is unset, when
 * the error flag is set, or when the module is in Error mode.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class SetTelemetryModeAndSettingsCommand : ControlCommand
    {
        private readonly byte[] commandData;

        /// <param name="sdataPhaseLowDuringRecording">11 bit</param>
        /// <param name="interSequenceGap">6 bit</param>
        public SetTelemetryModeAndSettingsCommand(
            short sdataPhaseLowDuringRecording,
            short interSequenceGap)
            : base(TelemetryModuleCommands.CmdSetTelemetryModeAndSettings)
        {
            int params4 = sdataPhaseLowDuringRecording;
            int params5 = interSequenceGap;

            // Shift the bits for param 4 and 5 so that we can apply the parameters
            // as a 3-byte instead of one uint32
            params4 = (params4 << 11) & (0b_00111111_11111111_11111111);
            params5 = params5 & 0b_111111;

            // For example, 100 and 5 give (100<<11)+5 = 204800+5 = 204805 = 0x032005.
            var word = (params4 + params5) & (int)0b_1111_1111_1111_1111_1111_1111;

            var data = ByteUtility.UInt32ToBytes((uint)word);

            // Elements 1 to 3 of the four returned bytes are sent and element 0 is dropped. The
            // 24-bit mask keeps word small enough for three bytes to hold it.
            commandData = new byte[3];
            commandData[0] = data[1];
            commandData[1] = data[2];
            commandData[2] = data[3];
        }

        /// <summary>
        /// Checks if precondition for current command is met.
        /// </summary>
        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            if (dataProtocol == DataProtocol.NotSet) throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");

            if (errorFlag) throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");

            if (mode == Mode.Error) throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        protected override byte[] GetCommandData()
        {
            return commandData;
        }
    }
}
