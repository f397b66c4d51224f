/*
 * Bit flags for channel impedance results; one value can combine several, so ShortCircuit |
 * ImpedanceStatusHi is 3.
 */
using System;

namespace Dradedor.Core.CommonTypes
{
    [Flags]
    public enum ChannelImpedanceStatus
    {
        None = 0,
        ShortCircuit = 1 << 0,
        ImpedanceStatusHi = 1 << 1,
        GroundPathImpedanceHi = 1 << 2,
        ImpedanceStatusUndefined = 1 << 3,
        ImpedanceStatusLi = 1 << 4,
    }
}
