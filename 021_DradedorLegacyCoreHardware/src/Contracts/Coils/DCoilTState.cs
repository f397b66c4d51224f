/*
 * Coil states decoded from a state frame; every value uses only the upper four bits of the byte.
 */
namespace Dradedor.Legacy.Core.Hardware.Contracts.Coils
{
    public enum DCoilTState : byte
    {
        Por = 0b00000000,
        WuPulse = 0b10000000,
        Dp40pp = 0b01000000,
        ImplantSearch = 0b11000000,
        IdMatch = 0b00100000,
        InRange = 0b10100000,
        TooFar = 0b01100000,
        NotFound = 0b11100000,
        Dp40Pc = 0b00010000,
        NoData = 0b10010000,
        PowerOff = 0b01010000,
        ImplantLost = 0b11010000
    }
}
