// ReSharper disable once CheckNamespace

using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.FirmwareUpdate
{
    /// <inheritdoc />
    public class CoilFirmware : Firmware
    {
        /// <inheritdoc />
        public CoilFirmware(string description, byte[] cipherImage, int targetFirmwareVersion, IList<int> sourceDeviceRevisions, int targetDeviceRevision, List<IDeviceDescriptor> targetDevices) : base(description, cipherImage, targetFirmwareVersion, sourceDeviceRevisions, targetDeviceRevision, targetDevices)
        {
        }

        /// <inheritdoc />
        protected override void Write(IHardwareSession hardwareSession, byte[] plainFirmwareImage)
        {
            // The session hands back the coil it currently holds. With HardwareSession this is a
            // locking wrapper bound to that session, and it is null when no coil is connected.
            IProcessorCoil processorCoil = hardwareSession.GetProcessorCoil();
            // The plain image and the base's TargetDeviceRevision are passed through. The wrapper
            // runs this write under the port's lock, so other commands on the same port wait until
            // it returns.
            processorCoil.WriteFirmwareImage(TargetDeviceRevision, plainFirmwareImage);
        }
    }
}
