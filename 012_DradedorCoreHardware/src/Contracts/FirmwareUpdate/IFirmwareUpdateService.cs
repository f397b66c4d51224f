/*
 * Updates the firmware of the device on a port and raises Progress events as it goes. It also
 * reports the target firmware for the processor and for its coil.
 */
namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
    using System;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Processors;

    public interface IFirmwareUpdateService
    {
        event EventHandler<FirmwareUpdateProgressEventArgs> Progress;

        void UpdateFirmware(IHardwarePort hardwarePort);

        FirmwareInformation GetTargetProcessorFirmwareInformation(IHardwarePort hardwarePort);

        FirmwareInformation GetTargetProcessorCoilFirmwareInformation(IHardwarePort hardwarePort);
    }
}
