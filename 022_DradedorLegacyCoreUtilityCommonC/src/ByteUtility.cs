using System;

namespace Dradedor.Legacy.Core.Utility.Common
{
    /// <summary>Low level functions on bytes and byte arrays.</summary>
    public static class ByteUtility
    {
        public static string BytesToHexString(byte[] bytes) =>
            bytes == null ? string.Empty : BitConverter.ToString(bytes).Replace("-", " ");

        public static byte[] CreateByteArray(int length, byte value)
        {
            var bytes = new byte[length];
            for (var i = 0; i < length; i++)
                bytes[i] = value;
            return bytes;
        }

        /// <summary>Compares count bytes of b1 from start1 with b2 from start2; false when either is null or too short.</summary>
        public static bool EqualByValue(byte[] b1, int start1, byte[] b2, int start2, int count)
        {
            if (b1 == null || b2 == null || start1 + count > b1.Length || start2 + count > b2.Length)
                return false;
            for (var i = 0; i < count; i++)
                if (b1[start1 + i] != b2[start2 + i])
                    return false;
            return true;
        }

        /// <summary>The number the bytes (at most four) hold, most significant byte first when bigEndian.</summary>
        public static int ToNumber(this byte[] bytes, bool bigEndian)
        {
            var number = 0;
            for (var i = 0; i < bytes.Length; i++)
                number |= bytes[i] << (8 * (bigEndian ? bytes.Length - 1 - i : i));
            return number;
        }
    }
}
