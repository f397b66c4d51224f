/*
 * Fixed byte offsets and one size limit for Opus3 processor data areas.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3
{
    /// <summary>
    /// Defines ProcessorOpus3.cs specific constants.
    /// </summary>
    public static class ProcessorOpus3Constants
    {
        public const int DeviceDescriptorOffset = 0x04000;
        public const int SystemBankOffset = 0x1FC0;
        public const int DescriptiveVersionInfoOffset = 0x8080;
        public const int DescriptiveConfigurationDataOffset = 0x8200;
        public const int DescriptiveFittingDataOffset = 0x8A00;
        /// <summary>
        /// 2046 bytes from 0x8200 reach 0x89FD, which leaves two bytes before the fitting data at
        /// 0x8A00.
        /// </summary>
        public const int MaximumDescriptiveConfigurationDataSize = 2046;
    }
}
