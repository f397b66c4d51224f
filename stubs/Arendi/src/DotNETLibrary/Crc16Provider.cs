// Stand-in for the Arendi .NET library's frame check (namespace Communication.Serial.Protocol.CFC):
// a CRC-16 of any polynomial, start value, final XOR and bit reflection, doing its real work.
namespace Arendi.DotNETLibrary.Communication.Serial.Protocol.CFC
{
    public class Crc16Provider
    {
        private readonly ushort polynomial;
        private readonly ushort initialValue;
        private readonly ushort finalXor;
        private readonly bool reflectInput;
        private readonly bool reflectOutput;

        /// <summary>The polynomial in normal (MSB-first) form, e.g. 0x1021 for CCITT.</summary>
        public Crc16Provider(ushort polynomial, ushort initialValue, ushort finalXor, bool reflectInput, bool reflectOutput)
        {
            this.polynomial = polynomial;
            this.initialValue = initialValue;
            this.finalXor = finalXor;
            this.reflectInput = reflectInput;
            this.reflectOutput = reflectOutput;
        }

        public ushort Calculate(byte[] data, int offset, int count)
        {
            var crc = initialValue;
            for (var i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)((reflectInput ? Reflect(data[i], 8) : data[i]) << 8);
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)(crc << 1 ^ polynomial) : (ushort)(crc << 1);
            }
            return (ushort)((reflectOutput ? Reflect(crc, 16) : crc) ^ finalXor);
        }

        private static uint Reflect(uint value, int bits)
        {
            uint result = 0;
            for (var i = 0; i < bits; i++, value >>= 1)
                result = result << 1 | value & 1;
            return result;
        }
    }
}
