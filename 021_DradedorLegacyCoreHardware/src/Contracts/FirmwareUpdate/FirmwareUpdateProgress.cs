namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    /// <summary>
    /// The stages are listed in the order an update goes through them, from backup and migration to
    /// programming and restore.
    /// </summary>
    public enum FirmwareUpdateProgress
    {
        /// <summary>
        /// Starting the update process.
        /// </summary>
        Begin,

        /// <summary>
        /// Reading all data required to restore the processor after updating its firmware.
        /// </summary>
        BackupProcessor,

        /// <summary>
        /// Converting the processor configuration to the latest settings.
        /// </summary>
        ConfigurationMigration,

        /// <summary>
        ///  Updating the processor firmware (the processor microcontroller).
        /// </summary>
        UpdateFirmware,

        /// <summary>
        /// Updating the processor firmware (the EEPROM).
        /// </summary>
        ProgramProcessorAndCoil,

        /// <summary>
        /// Restoring values on the processor.
        /// </summary>
        RestoreProcessor,

        /// <summary>
        /// Restoring the coil revision.
        /// </summary>
        RestoreCoil,

        /// <summary>
        /// Updating is done.
        /// </summary>
        Done,
    }
}
