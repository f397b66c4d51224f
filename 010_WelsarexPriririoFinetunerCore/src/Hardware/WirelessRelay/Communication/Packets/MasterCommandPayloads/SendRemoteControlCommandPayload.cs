/*
 * Serialises a remote-control command as a single byte for sending; it cannot be parsed back from
 * bytes.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
    public sealed class SendRemoteControlCommandPayload : BasePacket
    {
        public RemoteControlCommand RemoteControlCommand { get; }
        public bool GetReturnCode { get; }
        public bool LedSuppress { get; }


        public SendRemoteControlCommandPayload(RemoteControlCommand remoteControlCommand, bool getReturnCode, bool ledSuppress)
        {
            RemoteControlCommand = remoteControlCommand;
            GetReturnCode = getReturnCode;
            LedSuppress = ledSuppress;
        }

        protected override byte[] ToByteArray()
        {
            var bytes = new byte[1];
            // The command value fills the byte, then bit 6 is overwritten with the return-code
            // request and bit 7 with LED suppression. Any command value using those bits loses
            // them: command 0x05 with a return code and no suppression gives 0x45.
            bytes[0] = ((byte) RemoteControlCommand)
                .SetBitValue(6, GetReturnCode)
                .SetBitValue(7, LedSuppress);

            return bytes;
        }

        public override void SetFromByteArray(byte[] data)
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return $"{nameof(SendRemoteControlCommandPayload)}: " +
                   $"{nameof(RemoteControlCommand)}={RemoteControlCommand}, " +
                   $"{nameof(GetReturnCode)}={GetReturnCode}, " +
                   $"{nameof(LedSuppress)}={LedSuppress}";
        }
    }
}
