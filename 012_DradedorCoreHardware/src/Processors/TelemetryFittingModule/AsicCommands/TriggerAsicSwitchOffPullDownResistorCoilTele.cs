/*
 * Passes a fixed six-byte frame, kept in one static array for all instances, to the TriggerCommand
 * base.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    internal class TriggerAsicSwitchOffPullDownResistorCoilTele : TriggerCommand
    {
        private static readonly byte[] commandData = { 0x7A, 0x00, 0x00, 0x00, 0x00, 0x1C };

        public TriggerAsicSwitchOffPullDownResistorCoilTele() : base(commandData) { }
    }
}
