/*
 * Firmware writer for the processor's DSP: it gets the session's processor and writes the plain
 * image to it, passing the target version along, unlike the coil writer, which drops it.
 */
using Dradedor.Core.Hardware.HardwareAccess;

using HwDevice = Dradedor.Core.Hardware.Processors.IProcessor;

namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    internal class DspFirmwareWriter : FirmwareWriter
    {
        internal DspFirmwareWriter(int targetVersion, byte[] cipherImage, HardwareSession hardwareSession) :
            base(targetVersion, cipherImage, hardwareSession)
        {
        }

        protected override void Write(HardwareSession hardwareSession, byte[] plainFirmwareImage, int targetVersion)
        {
            HwDevice device = hardwareSession.GetProcessor();
            device.WriteDspFirmwareImage(targetVersion, plainFirmwareImage);
        }
    }
}
