namespace Dradedor.Core.Pift.Contracts.Impedances
{
    /// <summary>
    /// Defines values to describe impedance state of a channel.
    /// </summary>
    public enum PiftImpedanceStatus
    {
        /// <summary>
        /// The impedance is ok.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// The impedance is high.
        /// </summary>
        High = 1,

        /// <summary>
        /// The impedance is low.
        /// </summary>
        Low = 2
    }
}
