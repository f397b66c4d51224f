using Dradedor.Core.Hardware.Coils;

namespace Dradedor.Core.Hardware.HardwareAccess
{
    /// <summary>
    /// Every locked processor coil only exists once to ensure we maintain control over what instance is locked.
    /// </summary>
    internal class ProcessorCoilLockingDecorator : IProcessorCoil
    {
        private readonly IProcessorCoil processorCoil;
        private readonly HardwareSession session;

        /// <summary>
        /// One decorator is made per session and per connection, so its reference identity marks
        /// which session and device instance it belongs to.
        /// </summary>
        internal ProcessorCoilLockingDecorator(IProcessorCoil processorCoil, HardwareSession session)
        {
            this.processorCoil = processorCoil;
            this.session = session;
        }

        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <returns>
        /// The information of the connected hardware.
        /// </returns>
        public Contracts.Coils.ProcessorCoilInformation Information => processorCoil?.Information;

        /// <summary>
        /// Writes the firmware image.
        /// </summary>
        /// <param name="firmware">The firmware image to write.</param>
        /// <exception cref="CommunicationException">Provided connection type not supported</exception>
        /// <exception cref="CommunicationException">Communication timeout</exception>
        /// <exception cref="CommunicationException">Internal SDK error occurred</exception>
        public void WriteFirmwareImage(byte[] firmware)
        {
            // Passing this lets the session reject the call if the coil was disconnected or the
            // session ended, before the lock is taken.
            session.Execute(this, () => processorCoil.WriteFirmwareImage(firmware));
        }

        /// <summary>
        /// Updates the device revision.
        /// </summary>
        /// <param name="deviceRevision">The device revision to set.</param>
        public void UpdateDeviceRevision(int deviceRevision)
        {
            // The session check and serialization apply to revision updates too, so they never
            // interleave with a firmware write.
            session.Execute(this, () => processorCoil.UpdateDeviceRevision(deviceRevision));
        }
    }
}
