/*
 * Sends command 0x02 carrying six power and feedback timing values, one byte each, masked to their
 * field widths. The base then writes header 0x0806 ((2 << 10) + 6), the six bytes and the CRC.
 * Only Error mode rejects it.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class SetGeneralSettingsCommand : ControlCommand
    {
        private readonly byte[] commandData;

        public SetGeneralSettingsCommand(byte primaryPoweringPhase, byte secondaryPoweringPhase, byte extendingPowerPhase, byte feedbackTriggerDelay, byte feedbackResponseDelay,
                                         byte feedbackStartPatternLength)
            : base(0x02)
        {
            // The masks keep 7, 4, 3, 6, 6 and 3 low bits and drop higher bits silently; e.g. a
            // primary phase of 0xFF is sent as 0x7F.
            commandData = new byte[6];
            commandData[0] = (byte)(primaryPoweringPhase & 0b0111_1111);
            commandData[1] = (byte)(secondaryPoweringPhase & 0b0000_1111);
            commandData[2] = (byte)(extendingPowerPhase & 0b0000_0111);
            commandData[3] = (byte)(feedbackTriggerDelay & 0b0011_1111);
            commandData[4] = (byte)(feedbackResponseDelay & 0b0011_1111);
            commandData[5] = (byte)(feedbackStartPatternLength & 0b0000_0111);
        }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            if (mode == Mode.Error)
                throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        protected override byte[] GetCommandData() => commandData;
    }
}
