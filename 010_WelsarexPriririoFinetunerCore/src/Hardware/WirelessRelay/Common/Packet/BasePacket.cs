/*
 * Base for relay packets: subclasses supply parsing and serialisation, and the base exposes the
 * serialised bytes, a hex view and a settable nested payload packet.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet
{
    public abstract class BasePacket : IPacket
    {
        private IPacket _payload;

        public abstract void SetFromByteArray(byte[] data);
        protected abstract byte[] ToByteArray();

        public virtual byte[] AsByteArray => ToByteArray();

        public virtual IPacket Payload
        {
            get => _payload;
            set => _payload = value;
        }

        /// <summary>
        /// Dash-separated hex of a fresh serialisation, e.g. bytes 0x01 0xAB give "01-AB"; it calls
        /// ToByteArray, so overrides of AsByteArray do not change it.
        /// </summary>
        public string Hex => BitConverter.ToString(ToByteArray());

        protected BasePacket()
        {
        }
    }
}
