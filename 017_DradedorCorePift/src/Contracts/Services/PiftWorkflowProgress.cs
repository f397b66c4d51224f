namespace Dradedor.Core.Pift.Contracts.Services
{
    /// <summary>
    /// Defines states of progress of PIFT.
    /// </summary>
    public enum PiftWorkflowProgress
    {
        /// <summary>
        /// The getting serial number progress state.
        /// </summary>
        GettingSerialNumber = 0,

        /// <summary>
        /// The measuring implant voltage progress state.
        /// </summary>
        MeasuringImplantVoltage = 1,

        /// <summary>
        /// The measuring integrity progress state.
        /// </summary>
        MeasuringIntegrity = 2,

        /// <summary>
        /// The measuring matrix progress state.
        /// </summary>
        MeasuringMatrix = 3,

        /// <summary>
        /// The checking integrity progress state.
        /// </summary>
        CheckingIntegrity = 4,

        /// <summary>
        /// The checking compliance progress state.
        /// </summary>
        CheckingCompliance = 5,

        /// <summary>
        /// The measuring polarization resistance progress state.
        /// </summary>
        MeasuringPolarizationResistance = 6
    }
}
