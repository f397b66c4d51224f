/*
 * Common contract for a processor coil: it exposes identity information and lets callers rewrite
 * its device revision or load firmware.
 */
namespace Dradedor.Core.Hardware.Coils
{
    using Contracts.Coils;
    using Dradedor.Core.CommonTypes;

    internal interface IProcessorCoil
    {
        ProcessorCoilInformation Information
        {
            get;
        }

        void UpdateDeviceRevision(int deviceRevision);

        void WriteFirmwareImage(byte[] firmware);
    }
}
