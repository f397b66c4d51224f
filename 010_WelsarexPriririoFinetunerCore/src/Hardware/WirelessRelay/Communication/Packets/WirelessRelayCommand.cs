/*
 * Command bytes sent to the relay, numbered 0x00 to 0x0E without gaps, covering authentication,
 * queries, remote control, inquiry, Wi2c sessions and service.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
    public enum WirelessRelayCommand : byte
    {
        AuthenticationChallengeRequest = 0x00,
        Authentication                 = 0x01,

        GetSerialNumber        = 0x02,
        SetAudioProcessorId    = 0x03,
        GetSettings            = 0x04,
        GetState               = 0x05,
        SetStreamingConfiguration = 0x06,

        SendRemoteControlCommand   = 0x07,

        SetMixExtFlag = 0x08,

        StartInquirySequence = 0x09,
        StopInquirySequence  = 0x0A,

        StartWi2cSession = 0x0B,
        StopWi2cSession  = 0x0C,
        SendWi2cPacket   = 0x0D,

        // Service Command
        Service = 0x0E,
        /// <summary>
        /// These names are aliases with the same values as the commands above, so a switch over
        /// this enum cannot list both an alias and its target, and a new command must not reuse
        /// these values.
        /// </summary>
        GetWirelessRelaySettings = GetSettings,
        GetWirelessRelayState = GetState,
        SendWi2cPackage = SendWi2cPacket,
        StartInquiry = StartInquirySequence,
        StopInquiry = StopInquirySequence
    }
}
