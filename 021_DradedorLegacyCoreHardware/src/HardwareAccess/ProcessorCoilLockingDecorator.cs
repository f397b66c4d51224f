using JetBrains.Annotations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup;

// ReSharper disable CheckNamespace
namespace Dradedor.Legacy.Core.Hardware.HardwareAccess
// ReSharper restore CheckNamespace
{
    /// <summary>
    ///     This class implements a processor coil locking decorator for locking the execution of a processor coil command
    ///     using a hardware session.
    /// </summary>
    internal class ProcessorCoilLockingDecorator : IProcessorCoil
    {
        [NotNull]
        private readonly IProcessorCoil processorCoil;

        [NotNull]
        private readonly HardwareSession session;

        public ProcessorCoilLockingDecorator([NotNull] IProcessorCoil processorCoil, [NotNull] HardwareSession session)
        {
            this.processorCoil = processorCoil;
            this.session = session;
        }

        #region Implementation of IProcessorCoil
        /// <summary>
        /// Information is read straight from the coil, without the session check or the lock, so it
        /// still works after the session has ended.
        /// </summary>
        public ProcessorCoilInformation Information => processorCoil?.Information;

        /// <inheritdoc />
        /// <summary>
        ///     Write the firmware image to the connected coil.
        ///     This method is blocking until the coil upgrade is done.
        /// </summary>
        /// <param name="firmware">The encapsulated firmware update image in plain text.</param>
        public void WriteFirmwareImage(int targetDeviceRevision, byte[] firmware)
        {
            // Blocks the port lock for the whole upgrade, so no other command on this port can run
            // until the write returns or throws.
            session.Execute(this, () => processorCoil.WriteFirmwareImage(targetDeviceRevision, firmware));
        }

        /// <inheritdoc />
        /// <summary>
        ///     Update the device revision.
        /// </summary>
        public void UpdateDeviceRevision(int targetDeviceRevision)
        {
            session.Execute(this, () => processorCoil.UpdateDeviceRevision(targetDeviceRevision));
        }
        #endregion
    }
}
