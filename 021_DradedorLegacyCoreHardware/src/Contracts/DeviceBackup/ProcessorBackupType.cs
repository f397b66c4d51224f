namespace Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup
{
    /// <summary>Denotes the type of a processor backup.</summary>
    public enum ProcessorBackupType
    {
        /// <summary>
        /// A backup containing all data and settings which define the processor.
        /// </summary>
        Full
    }
}
