using System.Collections.Generic;
using Dradedor.SignalProcessing.Asp2;

namespace Dradedor.Core.Hardware.Processors.Asp2
{
    /// <summary>
    /// Collection of constants specific for this ASP2 EEPROM.
    /// </summary>
    internal static class EepromConstants
    {
        /// <summary>
        /// EEPROM address for the AsicSystem bank.
        /// </summary>
        public const int AsicSystemBankAddress = 0x3CC0;

        /// <summary>
        /// Size for the AsicSystem bank.
        /// </summary>
        public const int AsicSystemBankSizeUsed = 25;

        /// <summary>
        /// EEPROM address for the MasterTrimvalue bank.
        /// </summary>
        public const int MasterTrimPatternAddress = 0x4000;

        /// <summary>
        /// Size for the MasterTrimValue bank.
        /// </summary>
        public const int MasterTrimPatternSizeUsed = 45;

        /// <summary>
        /// EEPROM address of the FactoryIndicator parameter.
        /// </summary>
        public const int FactoryIndicatorAddress = 0x402B;

        /// <summary>
        /// EEPROM address of the TrimmingDataBackupBank.
        /// </summary>
        public const int TrimmingDataBackupBankAddress = 0x4100;

        /// <summary>
        /// Size for the TrimmingDataBackupBank.
        /// </summary>
        public const int TrimmingDataBackupBankSize = 384;

        /// <summary>
        /// EEPROM address of the DescriptiveDataArea area (specifics like: Bluetooth ID and Sales name).
        /// </summary>
        public const int DescriptiveDataAreaAddress = 0x8000;

        /// <summary>
        /// Size of the DescriptiveDataAreaAddress area.
        /// </summary>
        public const int DescriptiveDataAreaSize = 0x8000;

        /// <summary>
        /// EEPROM address for the DSP setting tables.
        /// </summary>
        public const int DspSettingTablesAddress = 0x1A800;

        /// <summary>
        /// Size of each DSP setting table.
        /// </summary>
        public const int DspSettingTableSize = 671; //Including the header

        /// <summary>
        /// Total size of all DSP setting tables.
        /// </summary>
        public const int DspSettingTablesTotalSize = 16781; //Including the header

        /// <summary>
        /// Size of the header of each DSP setting table.
        /// </summary>
        public const int DspSettingTableHeaderSize = 6;

        /// <summary>
        /// EEPROM address for the DSP setting table of the primary DSP repair. It is used up until part 2.
        /// </summary>
        public const int DspSystemTableAddress = 0x1EB00;

        /// <summary>
        /// Size of the primary DSP setting table for the DSP repair. It is used up until part 2.
        /// </summary>
        public const int DspSystemTableSize = 1667;

        /// <summary>
        /// EEPROM address for the HW DSP firmware.
        /// </summary>
        public const int DspFirmwareAddress = 0x10000;

        /// <summary>
        /// Minimum allowed size of the HW DSP firmware image data.
        /// </summary>
        public const int DspFirmwareMinSize = 0x100;

        /// <summary>
        /// Maximum allowed size of the HW DSP firmware image data.
        /// </summary>
        public const int DspFirmwareMaxSize = 0xA800;

        /// <summary>
        /// EEPROM address for the switch on counter.
        /// </summary>
        public const int SwitchOnCounterAddress = 0x3C8C;

        /// <summary>
        /// Collection of AsicProgramBank addresses.
        /// </summary>
        public static readonly IReadOnlyList<int> AsicProgramBankAddresses = new[] { 0x0000, 0x0C00, 0x1800, 0x2400, 0x3000 };
    }
}
