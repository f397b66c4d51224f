namespace Dradedor.Core.Hardware.Contracts
{
    /// <summary>
    /// Represents firmware of a specific processor.
    /// </summary>
    public interface IFirmware
    {
        /// <summary>
        /// Version of the firmware.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Image of the firmware.
        /// </summary>
        byte[] FirmwareImage { get; }

        /// <summary>
        /// Checksum of the firmware.
        /// </summary>
        byte[] Checksum { get; }
    }
}
