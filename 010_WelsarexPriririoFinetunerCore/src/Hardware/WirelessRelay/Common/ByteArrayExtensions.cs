/*
 * Formats each byte as two uppercase hex digits joined by the delimiter, so {0x0A, 0xFF} becomes
 * "0A-FF".
 */
using System.Linq;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common
{
    public static class ByteArrayExtensions
    {
        public static string AsHexString(this byte[] array, string delimiter = "-")
        {
            return string.Join(delimiter, array.Select((dw) => $"{dw:X2}"));
        }
    }
}
