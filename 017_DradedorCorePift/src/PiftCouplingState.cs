namespace Dradedor.Core.Pift
{
    /// <summary>
    /// Defines a list of values that describes the coupling state results of the PIFT execution.
    /// </summary>
    public enum PiftCouplingState
    {
        /// <summary>
        /// Good coupling.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Poor coupling. This state is experienced when a significant (>36°) angle exists
        /// between the "internal and "external" coil axis.The distance
        /// of 8-14 mm is exceeded.
        /// </summary>
        Weak = 1,

        /// <summary>
        /// Poor coupling. This status is experienced when signal transfer
        /// characteristics are still good enough to perform a complete diagnosis.
        /// </summary>
        /// <remarks>
        /// In the state where the main coil is more than ~8 mm above the antenna or the main coil has an
        /// angular offset of more than ~40 degrees from the center of the coil assembly, a warning will be
        /// indicated.
        /// </remarks>
        Poor = 2,

        /// <summary>
        /// Poor coupling. This state is experienced when the coil positon/orientation is below nominal spec.
        /// This status could result in inaccurate results as real signal values are undesired suppressed.
        /// Communication and results will be verified as adequate. Distance&lt; 4 mm or
        /// rx strength too low to detect offset (PIFT assumes voltage offset is zero_
        /// at least 1.14mV.
        /// </summary>
        /// <remarks>
        /// The main PIFT coil is less than ~4mm above the antenna.
        /// </remarks>
        Faint = 3,
    }
}
