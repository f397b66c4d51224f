namespace Dradedor.Legacy.Core.Hardware.Contracts.Coils
{
    /// <summary>
    ///     Provides access to processor coil.
    /// </summary>
    public interface IProcessorCoil
    {
        /// <summary>
        ///     Gets the information about the processor coil.
        /// </summary>
        ProcessorCoilInformation Information { get; }

        /// <summary>
        ///     Updates the device revision.
        /// </summary>
        /// <param name="deviceRevision">The new device revision.</param>
        void UpdateDeviceRevision(int deviceRevision);

        /// <summary>
        ///     Writes the firmware image.
        /// </summary>
        /// <param name="targetDeviceRevision">The target device revision.</param>
        /// <param name="firmware">A byte array containing the firmware image to write.</param>
        void WriteFirmwareImage(int targetDeviceRevision, byte[] firmware);
    }
}
