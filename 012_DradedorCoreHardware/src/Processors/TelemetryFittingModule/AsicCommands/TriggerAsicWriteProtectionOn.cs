/*
 * Passes a fixed six-byte frame, kept in one static array for all instances, to the TriggerCommand
 * base.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    internal class TriggerAsicWriteProtectionOn : TriggerCommand
    {
        private static readonly byte[] commandData = { 0xC0, 0x00, 0x00, 0x00, 0x00, 0x95 };

        public TriggerAsicWriteProtectionOn() : base(commandData) { }

    }
}
