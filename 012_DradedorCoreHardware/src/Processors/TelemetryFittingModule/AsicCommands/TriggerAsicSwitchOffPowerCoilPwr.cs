/*
 * Sends one fixed six-byte frame, stored in a shared static array, through the TriggerCommand base
 * class.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    internal class TriggerAsicSwitchOffPowerCoilPwr : TriggerCommand
    {
        private static readonly byte[] commandData = { 0x6A, 0x00, 0x00, 0x00, 0x00, 0x4E };

        public TriggerAsicSwitchOffPowerCoilPwr() : base(commandData) { }

    }
}
