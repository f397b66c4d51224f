/*
 * Tests for the wireless relay packet layer: AES-128 ECB block encryption, encrypted Wi2c write
 * packets and how chained writes set their start and stop codes, a buffered command executor that
 * waits for the device's answer, the tag, length and CRC framing of command packets, and a parser
 * that rebuilds response packets from a byte stream. Key and Random are fixed values shared by the
 * packet and executor tests, so that what was encrypted can be parsed back. NakCharacteristic
 * plays the BLE device, answering each write with a failure notification from another thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Service;
using Arendi.DotNETLibrary.Log;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Encryption;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Parsers;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Xunit;

public class PacketTests
{
    /// <summary>
    /// Sixteen bytes counting 1 to 16, the AES-128 key size the packets are encrypted with.
    /// </summary>
    private static readonly byte[] Key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
    /// <summary>
    /// Eleven bytes counting 100 to 110, given to both the sender and the parser of a packet.
    /// </summary>
    private static readonly byte[] Random = Enumerable.Range(100, 11).Select(i => (byte)i).ToArray();

    [Fact]
    public void Aes128Ecb_MatchesFips197Vector()
    {
        // Checks a known key, plaintext and ciphertext triple, then that decrypting the ciphertext
        // gives back the plaintext.
        var aes = new Aes128Ecb { Key = Convert.FromHexString("000102030405060708090a0b0c0d0e0f") };
        var cipher = aes.Encrypt(Convert.FromHexString("00112233445566778899aabbccddeeff"));
        Assert.Equal("69C4E0D86A7B0430D8CDB78070B4C55A", Convert.ToHexString(cipher));
        Assert.Equal("00112233445566778899AABBCCDDEEFF", Convert.ToHexString(aes.Decrypt(cipher)));
    }

    [Fact]
    public void Wi2cWrite_IsEncrypted_AndParsedBackOnlyWithTheSameKey()
    {
        var packet = new Wi2cMasterTransmitterCommandPacket
        {
            PacketId = 0x0102030405, I2cSlaveAesKey = Key, Random = Random,
            I2cCode = I2cTransmitterCode.Address7BitInclWrite, I2cDeviceAddress = 0x50, DataBytes = new byte[] { 0xA1, 0xB2, 0xC3 }
        };
        // The packet encrypts itself with I2cSlaveAesKey and Random when its bytes are read, which
        // is why both are set before AsByteArray.
        var bytes = packet.AsByteArray;
        Assert.Equal(21, bytes.Length);
        // The 40-bit PacketId 0x0102030405 goes out in the clear as the first five bytes, most
        // significant byte first.
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, bytes.Take(5));
        Assert.NotEqual((byte)((4 << 4) | (int)I2cTransmitterCode.Address7BitInclWrite), bytes[5]); // length/code byte is not sent in clear

        // The parser gets the same key and random values, and must recover every field from the
        // bytes alone.
        var back = new Wi2cMasterTransmitterCommandPacket { I2cSlaveAesKey = Key, Random = Random };
        back.SetFromByteArray(bytes);
        // Address 0x50 comes back as 0xA0, the 7-bit address shifted left by one bit (0x50 * 2 =
        // 0xA0).
        Assert.Equal((0x0102030405L, I2cTransmitterCode.Address7BitInclWrite, 0xA0), (back.PacketId, back.I2cCode, (int)back.I2cDeviceAddress));
        Assert.Equal(new byte[] { 0xA1, 0xB2, 0xC3 }, back.DataBytes);

        var wrongKey = new Wi2cMasterTransmitterCommandPacket { I2cSlaveAesKey = Key.Reverse().ToArray(), Random = Random };
        // Decrypting with the reversed key yields inconsistent content, which SetFromByteArray
        // rejects with an ArgumentException.
        Assert.Throws<ArgumentException>(() => wrongKey.SetFromByteArray(bytes));
    }

    [Fact]
    public void ChainedWrites_OpenOnceAndCloseOnce()
    {
        var commands = new List<Wi2cMasterCommand>();
        // Three writes to the same address are chained: the first opens the transfer without a
        // stop, the middle one neither starts nor stops, and the last stops.
        commands.AddWrite(0x50, new byte[] { 1 });
        commands.AddWrite(0x50, new byte[] { 2 });
        commands.AddWrite(0x50, new byte[] { 3 });
        Assert.Equal(new[] { I2cTransmitterCode.StartNoStop, I2cTransmitterCode.NoStartNoStop, I2cTransmitterCode.NoStartStop },
            commands.Select(c => ((Wi2cMasterTransmitterCommandPacket)c.CommandPacket).I2cCode));
    }

    /// <summary>Answers every write with a 4-byte NAK "failed" (status 2), from another thread as a device does.</summary>
    class NakCharacteristic : ICharacteristic
    {
        public event EventHandler<NotificationReceivedEventArgs> NotificationReceived;
        public CharactisticPermissionFlags Permission => CharactisticPermissionFlags.Write;
        public ILog Log => null;
        public void ChangeNotification(bool enable, int timeout, CancellationToken cancellationToken = default) { }
        public byte[] ReadData(int timeout = 5000, CancellationToken cancellationToken = default) => null;
        public byte[] ReadData(TimeSpan timeout, CancellationToken cancellationToken = default) => null;
        public Task<byte[]> ReadDataAsync(int timeout, CancellationToken cancellationToken = default) => null;
        public void WriteData(byte[] data, WriteType writeType, int timeout, CancellationToken cancellationToken = default) =>
            Task.Run(() => NotificationReceived?.Invoke(this, new NotificationReceivedEventArgs(new byte[] { 2, 0, 0, 0 })));
        public Task WriteDataAsync(byte[] data, WriteType writeType, int timeout, CancellationToken cancellationToken = default) => Task.CompletedTask;
        public void Dispose() { }
    }

    [Fact]
    public void BufferedWi2cWrite_FailsWithTheDevicesNak()
    {
        var device = new NakCharacteristic();
        // The same object serves as both characteristics passed to the executor, so writes and the
        // answers to them go through one simulated device.
        var executor = new BleWi2cBufferedCommandExecutor(new Wi2cSessionData { DeviceKey = Key, Random = Random }, device, device);
        var commands = new List<Wi2cMasterCommand>();
        commands.AddWrite(0x50, new byte[] { 1 });
        // A failure status in the answer is turned into an InvalidOperationException with this
        // exact message.
        Assert.Equal("Wi2c nak failed", Assert.Throws<InvalidOperationException>(() => executor.Execute(commands)).Message);
    }

    [Fact]
    public void CommandPacket_IsFramedWithTagLengthTargetAndCrc()
    {
        var packet = new GetWirelessRelayStateCommandPayload().EncapsulateToWirelessRelayCommandPacket();
        // PacketId is set after the payload is wrapped, and the frame built from it includes the
        // id in the CRC.
        packet.PacketId = 9;
        // 0xAB, length 4, id, command 5 << 2 | target A, then CRC-16/CCITT (0xFFFF, 0x1021) little endian.
        Assert.Equal("AB040915" + "6554", Convert.ToHexString(packet.AsByteArray));
    }

    [Fact]
    public void ResponseStream_IsReassembled_AndCorruptPacketsDropped()
    {
        var response = new WirelessRelayResponsePacket
        {
            PacketId = 7, Response = WirelessRelayResponse.State, ResponseSource = WirelessRelayComponent.MainController,
            State = WirelessRelayMainControllerState.ApplicationIdle, StateNrfA = WirelessRelayRfTransceiverState.Synchronized,
            Payload = new WirelessRelayStateResponsePayload { BatteryLevel = 80, ChargingState = WirelessRelayChargingState.Charging }
        };
        // The reference frame is built from a filled-in state response, so parsing it back must
        // reproduce the id, battery level and charging state.
        var bytes = response.AsByteArray;
        var parser = new WirelessRelayResponsePacketParser();
        var received = new List<WirelessRelayResponsePacket>();
        parser.PacketAssembled += (s, e) => received.Add((WirelessRelayResponsePacket)e.Packet);

        var corrupt = (byte[])bytes.Clone();
        // Flipping every bit of byte 7 breaks the copy's checksum, so the parser must discard it
        // and find the next frame.
        corrupt[7] ^= 0xFF;
        // Two bytes of noise, the corrupt frame and the first five bytes of a good one are pushed
        // together; the good frame is completed by the next push.
        parser.PushBytes(new byte[] { 0x00, 0x11 }.Concat(corrupt).Concat(bytes.Take(5)).ToArray()); // noise, a corrupt packet, half a packet
        parser.PushBytes(bytes.Skip(5).ToArray());

        // Single fails if the corrupt frame or a partial one was also raised, so exactly one
        // assembled packet is expected.
        var state = Assert.Single(received).FindPayloadType<WirelessRelayStateResponsePayload>();
        Assert.Equal((7, (byte)80, WirelessRelayChargingState.Charging), (received[0].PacketId, state.BatteryLevel, state.ChargingState));
    }
}
