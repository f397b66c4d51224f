/*
 * Byte-backed pulse shape codes, numbered implicitly from Biphasic at zero.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum PulseShape : byte
    {
        Biphasic,
        Triphasic,
        TriphasicPrecise,
        PseudoTriphasicPrecise
    }
}
