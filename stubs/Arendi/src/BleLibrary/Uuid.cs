// Stand-in for the Arendi BLE library: Uuid (real value type work: parse, format, equality),
// the central's entry point and the library's constants. The radio itself is a device; see Common/StandInCentral.cs.
using System;
using System.Linq;
using System.Text;
using Arendi.BleLibrary.Common;
using Arendi.BleLibrary.Local;

namespace Arendi.BleLibrary
{
    /// <summary>
    /// A Bluetooth identifier held as bytes in written order. 16- and 32-bit short forms are placed on the
    /// Bluetooth base UUID, so "2A00" equals "00002A00-0000-1000-8000-00805F9B34FB". Other lengths (a 6-byte
    /// device address) are kept as given and written as colon-separated pairs.
    /// </summary>
    public class Uuid
    {
        private readonly byte[] value;

        public Uuid(string uuid) : this(Parse(uuid))
        {
        }

        public Uuid(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                throw new ArgumentException("A Uuid needs at least one byte.", nameof(bytes));
            value = bytes.Length == 2 || bytes.Length == 4 ? OnBase(bytes) : (byte[])bytes.Clone();
        }

        private static byte[] OnBase(byte[] shortForm)
        {
            var full = Constants.BleDefaults.BluetoothBaseUuid();
            Array.Copy(shortForm, 0, full, 4 - shortForm.Length, shortForm.Length);
            return full;
        }

        private static byte[] Parse(string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            var hex = text.Trim().Trim('{', '}').Replace("-", "").Replace(":", "");
            if (hex.Length == 0 || hex.Length % 2 != 0 || !hex.All(Uri.IsHexDigit))
                throw new FormatException($"'{text}' is not a Uuid.");
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }

        public override string ToString()
        {
            if (value.Length != 16)
                return string.Join(":", value.Select(b => b.ToString("X2")));
            var text = new StringBuilder(36);
            for (var i = 0; i < 16; i++)
            {
                if (i == 4 || i == 6 || i == 8 || i == 10)
                    text.Append('-');
                text.Append(value[i].ToString("X2"));
            }
            return text.ToString();
        }

        public string ToStringLower() => ToString().ToLowerInvariant();

        public override bool Equals(object obj) => obj is Uuid other && value.SequenceEqual(other.value);

        public override int GetHashCode() => value.Aggregate(17, (hash, b) => hash * 31 + b);
    }

    /// <summary>The name some callers give the central's state; its PoweredOn is <see cref="BluetoothState.PoweredOn"/>.</summary>
    public static class CentralState
    {
        public const BluetoothState PoweredOn = BluetoothState.PoweredOn;
    }

    /// <summary>Gives the phone's one central (here the stand-in that finds no peripheral).</summary>
    public static class CentralFactory
    {
        private static readonly Lazy<ICentral> Central = new Lazy<ICentral>(() => new StandInCentral());

        public static ICentral GetCentral() => Central.Value;
    }
}

namespace Arendi.BleLibrary.Constants
{
    internal static class BleDefaults
    {
        /// <summary>Payload of one write at the default ATT MTU of 23 (3 bytes go to the ATT header).</summary>
        public const int MaxWriteLength = 20;

        /// <summary>00000000-0000-1000-8000-00805F9B34FB, a fresh copy each call.</summary>
        public static byte[] BluetoothBaseUuid() =>
            new byte[] { 0, 0, 0, 0, 0, 0, 0x10, 0, 0x80, 0, 0, 0x80, 0x5F, 0x9B, 0x34, 0xFB };
    }
}
