/*
 * Response type bytes from the relay; numbering differs from WirelessRelayCommand (Settings is
 * 0x03 here, GetSettings is 0x04 there), so codes can't be cast between the two enums.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
    public enum WirelessRelayResponse : byte
    {
        AuthenticationChallenge = 0x00,
        Authentication          = 0x01,
        SerialNumber            = 0x02,
        Settings                = 0x03,
        State                   = 0x04,
        RemoteControl           = 0x05,
        Inquiry                 = 0x06,
        StartWi2cSession        = 0x07,
        Wi2cPacket              = 0x08,
        Service                 = 0x09
    }
}
