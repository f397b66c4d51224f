/*
 * Byte-backed bit flags for channel impedance status. Each state owns one bit, so several can
 * combine, and None is zero.
 */
using System;

namespace Dradedor.Core.Hardware.Common
{
    [Flags]
    public enum ChannelImpedanceStatus : byte
    {
        None = 0,
        ShortCircuit = 0x01,
        ImpedanceStatusHi = 0x02,
        GroundPathImpedanceHi = 0x04,
        ImpedanceStatusUndefined = 0x08,
        ImpedanceStatusLi = 0x10,
    }
}
