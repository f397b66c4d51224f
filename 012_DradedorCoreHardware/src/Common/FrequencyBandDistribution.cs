namespace Dradedor.Core.Hardware.Common
{
    /// <summary>
    /// This enumeration is a copy of the corresponding enumeration in the signal processing core to avoid recompilation of the recipient.
    /// </summary>
    public enum FrequencyBandDistribution : byte
    {
        /// <summary>
        /// Values are implicit from 0. Keep the order, because the enumeration must match the
        /// signal processing core value for value.
        /// </summary>
        Logarithmic,
        LinLog,
        Tonotopic,

        /// <summary>
        /// Monolithic 1.0 compatible frequency Band distribution
        /// </summary>
        LinearIncreasing,

        /// <summary>
        /// Monolithic 1.0 compatible FS1 frequency allocation
        /// </summary>
        LogarithmicFS,

        /// <summary>
        /// Commander 2.0 compatible user defined frequency band allocation
        /// </summary>
        UserDefined
    }
}
