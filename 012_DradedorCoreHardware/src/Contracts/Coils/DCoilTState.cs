/*
 * Coil state codes. Every member uses only the upper four bits, which is the nibble a state frame
 * carries. Codes outside this list still cast without error.
 */
namespace Dradedor.Core.Hardware.Contracts.Coils
{
    public enum DCoilTState : byte
    {
        Por = 0b0000_0000,

        WuPulse = 0b1000_0000,

        Dp40pp = 0b0100_0000,

        ImplantSearch = 0b1100_0000,

        IdMatch = 0b0010_0000,

        InRange = 0b1010_0000,

        TooFar = 0b0110_0000,

        NotFound = 0b1110_0000,

        Dp40Pc = 0b0001_0000,

        NoData = 0b1001_0000,

        PowerOff = 0b0101_0000,

        ImplantLost = 0b1101_0000,

        BootLoaderMode = 0b1111_0000
    }
}
