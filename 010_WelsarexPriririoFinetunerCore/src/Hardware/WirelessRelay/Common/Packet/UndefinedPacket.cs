/*
 * Packet that keeps raw bytes without interpreting them and serialises back to the same array it
 * was given.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet
{
    public class UndefinedPacket : BasePacket
    {
        private byte[] _data;

        public byte[] Data
        {
            get => _data;
            set => _data = value;
        }

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Stores the caller's array reference, not a copy, so later changes to that array show
            // through Data, AsByteArray and Hex.
            _data = data;
        }

        protected override byte[] ToByteArray()
        {
            return _data;
        }

        /// <summary>
        /// Includes the runtime type name, so subclasses name themselves in the output.
        /// </summary>
        public override string ToString()
        {
            return "UndefinedPacket [" + GetType().Name + "] [" + Hex + "]";
        }
    }
}
