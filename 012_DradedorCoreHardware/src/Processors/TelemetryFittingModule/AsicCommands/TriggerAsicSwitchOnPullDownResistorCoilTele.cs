/*
 * Passes a fixed six-byte frame, kept in one static array for all instances, to the TriggerCommand
 * base.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    internal class TriggerAsicSwitchOnPullDownResistorCoilTele : TriggerCommand
    {
        private static readonly byte[] commandData = { 0x7B, 0x00, 0x00, 0x00, 0x00, 0x78 };

        public TriggerAsicSwitchOnPullDownResistorCoilTele() : base(commandData) { }
    }
}
