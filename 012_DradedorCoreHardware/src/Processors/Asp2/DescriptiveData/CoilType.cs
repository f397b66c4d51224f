/*
 * Three-bit coil codes; 0b000 and 0b101 have no named member.
 */
namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal enum CoilType
    {
        EcbCoil = 0b001,
        EcbXCoil = 0b010,
        Dib2Coil = 0b011,
        Dib2I100Coil = 0b100,
        DCoil = 0b110,
        DCoilT = 0b111
    }
}
