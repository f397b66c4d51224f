/*
 * Int-backed remote control interface choice: Off 0, Telecoil 1 and WirelessModule 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum RemoteControlInterface : int
    {
        Off = 0,
        Telecoil = 1,
        WirelessModule = 2
    }
}
