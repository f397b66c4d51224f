/*
 * Stages reported while a firmware update runs, declared in order from Begin to Done.
 */
namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
    public enum FirmwareUpdateProgress
    {
        Begin,

        BackupProcessor,

        ConfigurationMigration,

        UpdateFirmware,

        ProgramProcessorAndCoil,

        RestoreProcessor,

        RestoreCoil,

        Done
    }
}
