namespace Dradedor.Core.Hardware.Processors.Opus4
{
    /// <summary>
    /// Constants of the Opus4 NVM device.
    /// </summary>
    public class EepromConstantsOpus4
    {
        /// <summary>
        /// The physical ASIC image size of the asic program bank.
        /// </summary>
        public const int AsicProgramBankSize = 0x0C00;

        /// <summary>
        /// The used ASIC image size of the asic program bank.
        /// </summary>
        public const int AsicProgramBankSizeUsed = 2339;
        
        /// <summary>
		/// Address of the ASIC system bank.
		/// </summary>
		public const int AsicSystemBankAddress = 0x3CC0;

        /// <summary>
        /// The physical ASIC image size of the asic system bank.
        /// </summary>
        public const int AsicSystemBankSize = 0x0020;

        /// <summary>
        /// The used ASIC image size of the asic system bank.
        /// </summary>
        public const int AsicSystemBankSizeUsed = 25;

        /// <summary> 
        /// The address of the master trim pattern.
        /// </summary>
        public const int MasterTrimPatternAddress = 0x4000;

        /// <summary>
        /// The address of the factory trim indicator flag.
        /// </summary>
        public const int FactoryIndicatorAddress = 0x402B;

        /// <summary>
        /// The address of the trimming data backup bank.
        /// </summary>
        public const int TrimmingDataBackupBankAddress = 0x4100;

        /// <summary>
        /// The address of the descriptive data area.
        /// </summary>
        public const int DescriptiveDataAreaAddress = 0x8000;

        /// <summary>
        /// The size of the descriptive data area.
        /// </summary>
        public const int DescriptiveDataAreaSize = 0x8000;
        
        /// <summary>
		/// Address of the dsp setting tables.
		/// </summary>
		public const int DspSettingTablesAddress = 0x1A800;

        /// <summary>
        /// The size of the dsp setting table header.
        /// </summary>
        public const int DspSettingTableHeaderSize = 6;

        /// <summary>
        /// Address of the dsp system table header.
        /// </summary>
        public const int DspSystemTableAddress = 0x1EB00;

        /// <summary>
        /// Address of the data logging setting.
        /// </summary>
        public const int DataLoggingEepromAddress = 0x1FFB0;

        /// <summary>
        /// Address of the always set meta data of the data logging.
        /// </summary>
        public const int DataLoggingAlwaysAddress = 0x1F300;

        /// <summary>
        /// Address of the mirrored always set meta data of the data logging.
        /// </summary>
        public const int DataLoggingAlwaysAddressMirror = 0x1F400;

        /// <summary>
        /// Address of the switchable meta data of the data logging.
        /// </summary>
        public const int DataLoggingSwitchableAddress = 0x1F200;

        /// <summary>
        /// Address of the mirrored switchable meta data of the data logging.
        /// </summary>
        public const int DataLoggingSwitchableAddressMirror = 0x1F280;

        /// <summary>
        /// Addresses of the maps settings of the data logging.
        /// </summary>
        public static readonly int[] DataLoggingSwitchableSettingAddress = new[] { 0x1F500, 0x1F700, 0x1F900, 0x1FB00, 0x1FD00 };
        
        /// <summary>
        /// Addresses of the mirrored maps settings of the data logging.
        /// </summary>
        public static readonly int[] DataLoggingSwitchableSettingAddressMirror = new[] { 0x1F600, 0x1F800, 0x1FA00, 0x1FC00, 0x1FE00 };
        
		/// <summary>
		/// Address of the switch on counter.
		/// </summary>
		public const int SwitchOnCounterAddress = 0x3C8C;
    }
}
