/*
 * Sends one fixed six-byte frame, stored in a shared static array, through the TriggerCommand base
 * class.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    internal class TriggerAsicWriteProtectionOff : TriggerCommand
    {
        private static readonly byte[] commandData = { 0x90, 0x00, 0x00, 0x00, 0x00, 0x88 };

        public TriggerAsicWriteProtectionOff() : base(commandData) { }
    }
}
