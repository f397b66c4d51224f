/*
 * Builds control command 8, which reads the implant's ID and static information. Its single data
 * byte carries only the power-up selection in bit 7, so the base frames a 5-byte write starting
 * with header 0x2001 (identifier 8 in bits 15-10, length 1).
 */
using System;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class ReadIdAndStaticInformationFromImplantCommand : ControlCommand
    {
        private readonly bool selectPowerUpSequence;

        public ReadIdAndStaticInformationFromImplantCommand(bool selectPowerUpSequence)
            : base(8)
        {
            this.selectPowerUpSequence = selectPowerUpSequence;
        }

        /// <summary>
        /// Allowed only under DP40 PP or PP-E, and in any mode except Error.
        /// </summary>
        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            if (dataProtocol != DataProtocol.Dp40Pp && dataProtocol != DataProtocol.Dp40PpE)
                throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
            if (mode == Mode.Error)
                throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        protected override byte[] GetCommandData()
        {
            return selectPowerUpSequence ? new byte[] {0b1000_0000} : new byte[1];
        }
    }
}
