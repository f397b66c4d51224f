namespace Welsarex.Priririo.Finetuner.Core
{
    /// <summary>The core's fixed settings.</summary>
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        /// <summary>The ASP2 EEPROM stores one byte per address.</summary>
        public int Asp2BitsPerAddress => 8;
    }
}
