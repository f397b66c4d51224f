/*
 * Carries a WirelessRelayStreamingSettings object, and its memory image is the payload bytes.
 * Unlike most payloads here, it can also be rebuilt from received bytes.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class SetStreamingConfigurationCommandPayload : BasePacket
    {
        /// <summary>
        /// This constructor leaves Settings null, so SetFromByteArray must run before ToByteArray
        /// reads the image.
        /// </summary>
        public SetStreamingConfigurationCommandPayload()
        {
        }

        public SetStreamingConfigurationCommandPayload(WirelessRelayStreamingSettings settings)
        {
            Settings = settings;
        }

        public WirelessRelayStreamingSettings Settings { get; private set; }

        protected override byte[] ToByteArray()
        {
            return Settings.MemoryImage;
        }

        public override void SetFromByteArray(byte[] data)
        {
            // Each call creates a fresh settings object, replacing any earlier one.
            Settings = new WirelessRelayStreamingSettings();
            Settings.SetFromImage(data);
        }

        public override string ToString()
        {
            return $"{nameof(SetStreamingConfigurationCommandPayload)}: {nameof(Settings)}={Settings}";
        }
    }
}
