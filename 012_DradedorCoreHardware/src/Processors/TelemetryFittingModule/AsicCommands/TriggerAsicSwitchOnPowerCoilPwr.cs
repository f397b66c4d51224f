/*
 * Sends one fixed six-byte frame, stored in a shared static array, through the TriggerCommand base
 * class.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    internal class TriggerAsicSwitchOnPowerCoilPwr : TriggerCommand
    {
        private static readonly byte[] commandData = { 0x6B, 0x00, 0x00, 0x00, 0x00, 0x2A };

        public TriggerAsicSwitchOnPowerCoilPwr() : base(commandData) { }

    }
}
