/*
 * Hands out a fresh WriteApplicationIndexOneSetting on every call, so callers never share a
 * command instance.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.EepromCommands
{
    internal static class EepromCommandsFactory
    {
        public static WriteApplicationIndexOneSetting CreateWriteApplicationIndexOne()
        {
            return new WriteApplicationIndexOneSetting();
        }
    }
}
