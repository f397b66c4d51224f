using System;
using System.Linq;
using Arendi.BleLibrary;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Xunit;

public class ConfigurationEncodingTests
{
    [Fact]
    public void Wi2cRead_CarriesCountCodeAndReadAddress_ClampedTo13Bytes()
    {
        // Key bytes 1..16 and random bytes 100..110; the decoder must be given the same values to
        // read the packet back.
        var key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
        var random = Enumerable.Range(100, 11).Select(i => (byte)i).ToArray();
        var packet = new Wi2cMasterReceiverCommandPacket
        {
            PacketId = 0x0A0B0C0D0E, I2cSlaveAesKey = key, Random = random,
            I2cCode = I2cReceiverCode.StartReceiving, I2cDeviceAddress = 0x50, NumberOfBytesToRead = 40
        };
        var bytes = packet.AsByteArray;
        Assert.Equal(new byte[] { 0x0E, 0x0D, 0x0C, 0x0B, 0x0A }, bytes.Take(5)); // id in clear, low byte first

        var back = new Wi2cMasterReceiverCommandPacket { I2cSlaveAesKey = key, Random = random };
        back.SetFromByteArray(bytes);
        // 40 bytes were requested, but the packet carries at most 13, so 13 reads back.
        Assert.Equal((13, I2cReceiverCode.StartReceiving, (byte)0x50), (back.NumberOfBytesToRead, back.I2cCode, back.I2cDeviceAddress));
    }

    [Fact]
    public void AudioLinkStreamingSettings_AreOneBytePerSource_MixInBit0_SideInBits1And2()
    {
        var settings = new WirelessRelayStreamingSettings
        {
            HfpMixExt = true, HfpSideConfiguration = ProcessorSide.Both,
            AnalogMixExt = false, AnalogSideConfiguration = ProcessorSide.Right,
            MicMixExt = true, MicSideConfiguration = ProcessorSide.Left
        };
        var image = new SetStreamingConfigurationCommandPayload(settings).AsByteArray;
        // Order is HFP, analog, mic. Side codes Left 1, Right 2, Both 3 go in bits 1-2: HFP (3 <<
        // 1) | 1 = 0x07, analog 2 << 1 = 0x04, mic (1 << 1) | 1 = 0x03.
        Assert.Equal(new byte[] { 0x07, 0x04, 0x03 }, image);

        var back = new SetStreamingConfigurationCommandPayload();
        back.SetFromByteArray(image);
        Assert.Equal(settings.ToString(), back.Settings.ToString());
        // Two bytes are one short of the three sources, so decoding refuses them.
        Assert.Throws<ArgumentOutOfRangeException>(() => back.SetFromByteArray(new byte[2]));
    }

    [Theory]
    [InlineData(true, true, false, false, true)]   // left side with its id
    [InlineData(true, true, true, true, true)]     // both sides
    [InlineData(false, false, false, false, false)] // no side
    [InlineData(true, false, false, false, false)] // a side's address without its id
    [InlineData(false, false, false, true, false)] // an id without its address
    public void AccessoryConfiguration_NeedsASide_EachWithAddressAndId(bool leftUuid, bool leftId, bool rightUuid, bool rightId, bool valid)
    {
        // Setters accept null, which marks that side's address or id as absent.
        var builder = MfiCoverConfigurationBuilder.New().SetDeviceName("Ann's")
            .SetLeftUuid(leftUuid ? new Uuid("00000000-0000-0000-0000-00000000000a") : null).SetLeftDeviceId(leftId ? new MfiCoverDeviceId(new byte[] { 1 }) : null)
            .SetRightUuid(rightUuid ? new Uuid("00000000-0000-0000-0000-00000000000b") : null).SetRightDeviceId(rightId ? new MfiCoverDeviceId(new byte[] { 2 }) : null);
        // Only an exception is required here, not its type.
        if (!valid)
        {
            Assert.ThrowsAny<Exception>(() => builder.Build());
            return;
        }
        var config = builder.Build();
        // Bilateral only when both sides have an address.
        Assert.Equal(leftUuid && rightUuid, config.IsBilateral);
        Assert.NotNull(config.RightDeviceId.HearingAidId); // a missing side writes an empty id to its partner
        // Pins the service UUID's text form exactly as written.
        Assert.Equal("6900f239-531d-4ff3-ce3c-7c71f24190ce", MfiCoverConstants.DeviceFirmwareUpdateService.ToString());
    }
}
