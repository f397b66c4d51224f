/*
 * Converts between byte arrays and hex text, writing two lowercase digits per byte and parsing
 * those pairs back.
 */
using System;
using System.Linq;

namespace Finetuner.Services.DataStorage
{
    public static class HexStringConverter
    {
        public static string ToHexString(byte[] arrayBytes)
        {
            // Each byte becomes exactly two digits, so {0x0A, 0xFF} gives "0AFF", which is lowered
            // to "0aff" on return.
            var hex = string.Join("", arrayBytes.Select(b => string.Format("{0:X2}", b)));
            return hex.ToLower();
        }

        public static byte[] ToByteArray(string hex)
        {
            // Digits are read in pairs, and an odd length would leave half a byte. Either letter
            // case parses, and a non-hex pair makes Convert.ToByte throw.
            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException("The hex string cannot have an odd number of digits: " + hex);
            }

            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                var singleHex = hex.Substring(i * 2, 2);
                bytes[i] = Convert.ToByte(singleHex, 16);
            }

            return bytes;
        }
    }
}
