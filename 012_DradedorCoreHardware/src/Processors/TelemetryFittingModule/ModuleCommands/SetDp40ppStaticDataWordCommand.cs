/*
 * Sends command 0x04 with an 8-byte static data word as its payload, between the base header and
 * the CRC. The bytes follow BitConverter's host order, least significant first on little-endian
 * hosts.
 */
using System;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class SetDp40ppStaticDataWordCommand : ControlCommand
    {
        private readonly byte[] commandData;

        public SetDp40ppStaticDataWordCommand(ulong staticDataWord)
            : base(0x04)
        {
            commandData = BitConverter.GetBytes(staticDataWord);
        }

        /// <summary>
        /// Refused only in Error mode.
        /// </summary>
        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            if (mode == Mode.Error)
                throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        protected override byte[] GetCommandData() => commandData;
    }
}
