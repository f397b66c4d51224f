/*
 * Firmware writer for the processor coil: it takes the plain image handed to it by the base class
 * and writes it to the session's processor coil.
 */
using Dradedor.Core.Hardware.Coils;
using Dradedor.Core.Hardware.HardwareAccess;

namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    internal class CoilFirmwareWriter : FirmwareWriter
    {
        internal CoilFirmwareWriter(int targetDeviceRevision, byte[] cipherImage, HardwareSession hardwareSession) :
            base(targetDeviceRevision, cipherImage, hardwareSession)
        {
        }

        protected override void Write(HardwareSession hardwareSession, byte[] plainFirmwareImage, int targetVersion)
        {
            IProcessorCoil pc = hardwareSession.GetProcessorCoil();
            // targetVersion is not passed on, because the coil call takes only the image.
            pc.WriteFirmwareImage(plainFirmwareImage);
        }
    }
}
