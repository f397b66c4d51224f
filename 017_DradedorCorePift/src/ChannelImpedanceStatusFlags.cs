using System;

namespace Dradedor.Core.Pift
{
    /// <summary>
    /// Defines a list of bit masks to be used in the <see cref="PiftChannelStatus.ImpedanceStatusFlags"/>.
    /// </summary>
    [Flags]
    public enum ChannelImpedanceStatusFlags
    {
        /// <summary>
        /// No impedance flag is set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Short circuit flag.
        /// </summary>
        ShortCircuit = 1 << 0,

        /// <summary>
        /// Impedance status hi flag.
        /// </summary>
        ImpedanceStatusHi = 1 << 1,

        /// <summary>
        /// Ground path impedance hi flag.
        /// </summary>
        GroundPathImpedanceHi = 1 << 2,

        /// <summary>
        /// Impedance status undefined flag.
        /// </summary>
        ImpedanceStatusUndefined = 1 << 3,

        /// <summary>
        /// Impedance status low flag.
        /// </summary>
        ImpedanceStatusLi = 1 << 4,

        /// <summary>
        /// Impedance status fail flag.
        /// </summary>
        ImpedanceStatusIFail = 1 << 5,

        /// <summary>
        /// Status mask.
        /// </summary>
        Mask = ShortCircuit | ImpedanceStatusHi | ImpedanceStatusUndefined | ImpedanceStatusLi | ImpedanceStatusIFail,
    }
}
