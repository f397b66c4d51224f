/*
 * Chooses the firmware writer for an image by its firmware type and passes it the encrypted image
 * and the session it will write through.
 */
using Dradedor.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Core.Hardware.HardwareAccess;
using System;

namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    internal static class FirmwareWriterFactory
    {
        internal static FirmwareWriter Create(Firmware firmware, HardwareSession hardwareSession)
        {
            switch (firmware.FirmwareType)
            {
                case FirmwareType.DspFirmware:
                    // DSP images pass TargetVersion as the target revision, while coil images pass
                    // TargetDeviceRevision.
                    return new DspFirmwareWriter(firmware.TargetVersion, firmware.CipherImage, hardwareSession);
                case FirmwareType.CoilFirmware:
                    return new CoilFirmwareWriter(firmware.TargetDeviceRevision, firmware.CipherImage, hardwareSession);
                default:
                    // Any other firmware type throws an InvalidOperationException with no message.
                    throw new InvalidOperationException();
            }
        }
    }
}
