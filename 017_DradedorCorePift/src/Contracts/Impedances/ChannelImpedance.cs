namespace Dradedor.Core.Pift.Contracts.Impedances
{
    /// <summary>
    /// Contains information about a specific impedance value, its status and whether the channel was nonlinear.
    /// </summary>
    public class ChannelImpedance
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelImpedance" /> class.
        /// </summary>
        public ChannelImpedance(double impedance, PiftImpedanceStatus impedanceStatus, bool nonLinear)
        {
            // The impedance is in ohms when it comes from ChannelImpedances, and double.MaxValue
            // stands for zero reference current.
            this.Impedance = impedance;
            this.ImpedanceStatus = impedanceStatus;
            this.NonLinear = nonLinear;
        }

        /// <summary>
        /// Gets the impedance.
        /// </summary>
        public double Impedance { get; }

        /// <summary>
        /// Gets the impedance status.
        /// </summary>
        public PiftImpedanceStatus ImpedanceStatus { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ChannelImpedance"/> is nonlinear.
        /// </summary>
        /// <value>
        ///   <c>true</c> if nonlinear; otherwise, <c>false</c>.
        /// </value>
        public bool NonLinear { get; }
    }
}
