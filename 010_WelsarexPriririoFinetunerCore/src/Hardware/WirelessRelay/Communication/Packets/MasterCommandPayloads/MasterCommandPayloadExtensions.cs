/*
 * Wraps each outgoing payload type in a WirelessRelayCommandPacket that pairs it with its command
 * code and the component that should handle it. Overload resolution on the payload type picks the
 * matching command, so callers only build the payload and call
 * EncapsulateToWirelessRelayCommandPacket. Eight commands are fixed to RfTransceiverA and the two
 * inquiry commands to RfTransceiverB. The remote-control command and the three Wi2c commands take
 * the transceiver from the caller.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public static class MasterCommandPayloadExtensions
    {
        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this AuthenticationChallengeRequestCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.AuthenticationChallengeRequest,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        /// <summary>
        /// Challenge request and authentication are separate commands sent to the same component.
        /// Nothing here enforces that one is sent before the other.
        /// </summary>
        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this AuthenticationCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.Authentication,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this GetSerialNumberCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.GetSerialNumber,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        /// <summary>
        /// The processor ID command goes to RfTransceiverA even though its payload names an audio
        /// processor side. That side travels in the payload's first byte, not in CommandTarget.
        /// </summary>
        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this SetAudioProcessorIdPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.SetAudioProcessorId,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this GetWirelessRelaySettingsCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.GetWirelessRelaySettings,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this GetWirelessRelayStateCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.GetWirelessRelayState,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        /// <summary>
        /// The caller's transceiver is cast to WirelessRelayComponent by numeric value. It reaches
        /// the intended component only while both enums use the same numbers for their transceiver
        /// members.
        /// </summary>
        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this SendRemoteControlCommandPayload payload, WirelessRelayRfTransceiver targetTransceiver)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.SendRemoteControlCommand,
                CommandTarget = (WirelessRelayComponent) targetTransceiver,
                Payload = payload
            };
        }

        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this SetStreamingConfigurationCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.SetStreamingConfiguration,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this SetMixExtFlagCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.SetMixExtFlag,
                CommandTarget = WirelessRelayComponent.RfTransceiverA,
                Payload = payload
            };
        }

        /// <summary>
        /// Inquiry start and stop are both addressed to RfTransceiverB; changing one target without
        /// the other would send them to different components.
        /// </summary>
        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this StartInquiryCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.StartInquiry,
                CommandTarget = WirelessRelayComponent.RfTransceiverB,
                Payload = payload
            };
        }
        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this StopInquiryCommandPayload payload)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.StopInquiry,
                CommandTarget = WirelessRelayComponent.RfTransceiverB,
                Payload = payload
            };
        }

        /// <summary>
        /// Wi2c packets and the session start and stop commands below take the transceiver from the
        /// caller with the same numeric cast. This class keeps no session state, so using the same
        /// transceiver across those calls is up to the caller.
        /// </summary>
        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this SendWi2cPacketCommandPayload payload, WirelessRelayRfTransceiver targetTransceiver)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.SendWi2cPackage,
                CommandTarget = (WirelessRelayComponent) targetTransceiver,
                Payload = payload
            };
        }

        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this StartWi2cSessionCommandPayload payload, WirelessRelayRfTransceiver targetTransceiver)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.StartWi2cSession,
                CommandTarget = (WirelessRelayComponent) targetTransceiver,
                Payload = payload
            };
        }

        public static WirelessRelayCommandPacket EncapsulateToWirelessRelayCommandPacket(this StopWi2cSessionCommandPayload payload, WirelessRelayRfTransceiver targetTransceiver)
        {
            return new WirelessRelayCommandPacket
            {
                Command = WirelessRelayCommand.StopWi2cSession,
                CommandTarget = (WirelessRelayComponent) targetTransceiver,
                Payload = payload
            };
        }
    }
}
