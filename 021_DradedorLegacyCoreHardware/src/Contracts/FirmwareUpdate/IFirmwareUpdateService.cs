using System;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Progress is raised at the stages of FirmwareUpdateProgress while UpdateFirmware runs on the
    /// processor at the port given.
    /// </summary>
    public interface IFirmwareUpdateService
    {
        /// <summary>
        /// Gets fired when firmware update progress changes.
        /// </summary>
        event EventHandler<FirmwareUpdateProgressEventArgs> Progress;

        /// <summary>
        /// Updates the firmware on the processor.
        /// </summary>
        /// <param name="hardwarePort">The port the processor is connected to.</param>
        void UpdateFirmware(IHardwarePort hardwarePort);

        /// <summary>
        /// Resolves and gets the information about the firmware version present on a processor.
        /// </summary>
        /// <param name="hardwarePort">The port the processor is connected to.</param>
        /// <returns>Information about the firmware</returns>
        FirmwareInformation GetTargetProcessorFirmwareInformation(IHardwarePort hardwarePort);

        /// <summary>
        /// Resolves and gets the information about the firmware version present on a processor coil.
        /// </summary>
        /// <param name="hardwarePort">The port the processor is connected to.</param>
        /// <returns>Information about the firmware.</returns>
        FirmwareInformation GetTargetProcessorCoilFirmwareInformation(IHardwarePort hardwarePort);
    }
}
