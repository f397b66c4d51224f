/*
 * Byte-backed processor type codes from None at 0 to TiciProcessor at 20, numbered without gaps.
 * Opus4, Opus4Eas and ButtonProcessor3 each take four consecutive values, one per model suffix.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum ProcessorType : byte
    {
        None = 0,
        TempoPlus = 1,
        TempoPlusFsp = 2,
        TempoPlusPlus = 3,
        ButtonProcessor = 4,
        Opus3 = 5,
        Opus3Eas = 6,
        ButtonProcessor2 = 7,
        Opus4Me1510 = 8,
        Opus4Me1511 = 9,
        Opus4Me1512 = 10,
        Opus4Me1513 = 11,
        Opus4EasMe1520 = 12,
        Opus4EasMe1521 = 13,
        Opus4EasMe1522 = 14,
        Opus4EasMe1523 = 15,
        ButtonProcessor3Me1550 = 16,
        ButtonProcessor3Me1551 = 17,
        ButtonProcessor3Me1552 = 18,
        ButtonProcessor3Me1553 = 19,
        TiciProcessor = 20
    }
}
