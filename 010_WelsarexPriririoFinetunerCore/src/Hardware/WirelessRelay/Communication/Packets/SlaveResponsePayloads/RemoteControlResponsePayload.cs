using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// Byte 0 is the relay's error, byte 1 the processor's answer (audio priority in bits 0 and 1,
    /// I2C request bit 2, return code bits 3 to 6, EEPROM write ok bit 7) as over BLE; the rest is
    /// the ASIC status.
    /// </summary>
    public sealed class RemoteControlResponsePayload : BasePacket
    {
        private const int MinimumPacketLength = 2;

        public RemoteControlResponseError Error { get; set; }
        public int AudPri { get; set; }
        public bool I2Creq { get; set; }
        public RemoteControlCommandReturnCode ReturnCode { get; set; }
        public bool EepromWriteOk { get; set; }
        /// <summary>
        /// Starts empty, so a default instance serializes to exactly two bytes.
        /// </summary>
        public byte[] AsicStatus { get; set; } = new byte[0];

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // Two bytes are the minimum; a two-byte answer leaves AsicStatus empty.
            if (data.Length < MinimumPacketLength)
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, MinimumPacketLength, data.Length));

            Error = (RemoteControlResponseError) data[0];
            AudPri = data[1] & 0x03;
            I2Creq = data[1].GetBitValue(2);
            // Mask 0x78 keeps bits 3 to 6, giving 0 to 15; for example 0x2A gives return code 5,
            // AudPri 2, I2Creq false, EepromWriteOk false.
            ReturnCode = (RemoteControlCommandReturnCode) ((data[1] & 0x78) >> 3);
            EepromWriteOk = data[1].GetBitValue(7);
            // Everything past byte 1 goes into a new array of its own.
            AsicStatus = new byte[data.Length - MinimumPacketLength];
            Buffer.BlockCopy(data, MinimumPacketLength, AsicStatus, 0, AsicStatus.Length);
        }

        protected override byte[] ToByteArray()
        {
            var data = new byte[MinimumPacketLength + AsicStatus.Length];
            data[0] = (byte) Error;
            // Mirrors the parse: the return code is masked to four bits before the shift so it
            // stays in bits 3 to 6, and bits 2 and 7 are set last.
            data[1] = ((byte) ((AudPri & 0x03) | ((byte) ReturnCode & 0x0F) << 3)).SetBitValue(2, I2Creq).SetBitValue(7, EepromWriteOk);
            Buffer.BlockCopy(AsicStatus, 0, data, MinimumPacketLength, AsicStatus.Length);
            return data;
        }

        public override string ToString() =>
            $"{nameof(RemoteControlResponsePayload)}: {nameof(Error)}={Error}, {nameof(ReturnCode)}={ReturnCode}, {nameof(EepromWriteOk)}={EepromWriteOk}, " +
            $"{nameof(I2Creq)}={I2Creq}, {nameof(AudPri)}={AudPri}, {nameof(AsicStatus)}={BitConverter.ToString(AsicStatus)}";
    }
}
