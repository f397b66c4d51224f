/*
 * Byte-backed remote control type codes, with None as zero.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum RemoteControlType : byte
    {
        None = 0,
        FineTuner = 1,
        FineTunerEcho = 2
    }
}
