/*
 * Byte-backed transient reduction levels, implicitly Off 0, Mild 1 and Strong 2.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4
{
    public enum TransientReductionMode : byte
    {
        Off,
        Mild,
        Strong
    }
}
