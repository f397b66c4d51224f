using EepromConstantsOpus4 = Dradedor.Core.Hardware.Processors.Opus4.EepromConstantsOpus4;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom
{
    /// <summary>Offsets, within their company area segment, of what the Opus 4 EEPROM holds.</summary>
    public static class CompanyAreaPageNumbers
    {
        public static class DeviceDescriptors
        {
            public const int DeviceDescriptor = Opus3.ParameterSets.DeviceDescriptor.Address;
            public const int SystemBankMetaData = EepromConstantsOpus4.AsicSystemBankAddress;
            /// <summary>Header of the descriptive data: a 4-byte length, then the data.</summary>
            public const int PatientDescriptor = EepromConstantsOpus4.DescriptiveDataAreaAddress;
        }

        public static class NonVolatiles
        {
            /// <summary>The three non-volatile flag bytes, starting with the switch-on counter.</summary>
            public const int SwitchNvux = EepromConstantsOpus4.SwitchOnCounterAddress;
        }
    }
}

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Opus4.NonVolatiles
{
    /// <summary>Start addresses of the company area segments; the Opus 4 map is one flat area.</summary>
    public static class OpusCompanyAreaSegments
    {
        public const int DeviceDescriptors = 0x0000;
        public const int NonVolatiles = 0x0000;
    }

    public static class OpusBackupAreaPageNumbers
    {
        public const int TrimmingDataBackupBank = EepromConstantsOpus4.TrimmingDataBackupBankAddress;
    }
}

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Losgs.BankMetadata
{
    public static class SystemMetaBanks
    {
        public static class Opus4
        {
            public const int SystemBankSizeInBytes = EepromConstantsOpus4.AsicSystemBankSizeUsed;
        }
    }
}

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Losgs
{
}

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Descriptors
{
}
