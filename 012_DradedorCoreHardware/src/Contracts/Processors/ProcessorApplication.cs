namespace Dradedor.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// The application a processor runs; see RebootOfProcessorInitiated.
    /// </summary>
    public enum ProcessorApplication
    {
        /// <summary>
        /// Standard fitting operation system application
        /// </summary>
        Standard = 0,

        /// <summary>
        /// Telemetry and fitting module application
        /// </summary>
        TelemetryAndFittingModule = 1,
    }
}
