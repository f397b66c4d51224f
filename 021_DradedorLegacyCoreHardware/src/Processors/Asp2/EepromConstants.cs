/*
 * Fixed byte addresses and sizes that lay out the device EEPROM: the ASIC program and system
 * banks, trim data, DSP setting and system tables, DSP firmware and the data-logging areas. The
 * class only holds constants and two address lists.
 */
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2
{
    public static class EepromConstants
    {
        public const int AsicProgramBankSize = 0xC00;
        public const int  AsicProgramBankSizeUsed = 0x923;

        /// <summary>
        /// Five program banks, each starting AsicProgramBankSize (0xC00) after the previous, so
        /// bank n begins at n * 0xC00; only the first 0x923 bytes of each are used.
        /// </summary>
        public static readonly IReadOnlyList<int> AsicProgramBankAddresses = new[]
            {0x00000, 0x00C00, 0x01800, 0x02400, 0x03000};

        public const int AsicSystemBankAddress = 0x3CC0;
        public const int AsicSystemBankSize = 0x20;
        public const int  AsicSystemBankSizeUsed = 0x19;
        public const int MasterTrimPatternAddress = 0x4000;
        public const int MasterTrimPatternSizeUsed = 0x2D;
        /// <summary>
        /// Lies inside the master trim pattern at 0x4000 + 0x2B, within its 0x2D used bytes.
        /// </summary>
        public const int FactoryIndicatorAddress = 0x402B;
        public const int TrimmingDataBackupBankAddress = 0x4100;
        public const int TrimmingDataBackupBankSize = 0x180; //should contain a coding size
        public const int DescriptiveDataAreaAddress = 0x8000; //contrary the trimming data backup bank there shouldn't be a coding size
        public const int DescriptiveDataAreaSize = 0x8000;

        public const int DspSettingTablesAddress = 0x1A800;
        public const int DspSettingTableSize = 0x29F;
        /// <summary>
        /// Equals the 6-byte header plus 25 tables of 0x29F bytes: 25 * 671 + 6 = 16781 = 0x418D.
        /// </summary>
        public const int DspSettingTablesTotalSize = 0x418D;
        public const int DspSettingTableHeaderSize = 6;

        public const int DspSystemTableAddress = 0x1EB00;
        public const int DspSystemTableSize = 0x683;

        public const int DspFirmwareAddress = 0x10000;
        public const int DspFirmwareMinSize = 0x100;
        public const int DspFirmwareMaxSize = 0xA800;

        //Only these values should be used for pinnacle and professional version:
        public const int DataLoggingEepromAddress = 0x1FFB0;

        public const int DataLoggingAlwaysAddress = 0x1F300;
        public const int DataLoggingAlwaysAddressMirror = 0x1F400;

        /// <summary>
        /// Five slots spaced 0x200 apart; each mirror at the same index sits 0x100 after its
        /// primary.
        /// </summary>
        public static readonly IReadOnlyList<int> DataLoggingSwitchableSettingAddress = new[] {0x1F500, 0x1F700, 0x1F900, 0x1FB00, 0x1FD00};
        public static readonly IReadOnlyList<int> DataLoggingSwitchableSettingAddressMirror = new[] {0x1F600, 0x1F800, 0x1FA00, 0x1FC00, 0x1FE00};

        public const int DataLoggingSwitchableAddress = 0x1F200;
        public const int DataLoggingSwitchableAddressMirror = 0x1F280;

        public const int SwitchOnCounterAddress = 0x3C8C;
    }
}
