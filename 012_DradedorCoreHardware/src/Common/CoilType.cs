/*
 * Byte-backed coil type codes, with None as zero and the coil types numbered 1 to 8.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum CoilType : byte 
    { 
        None = 0,
        EcbCoil = 1, 
        EcbXCoil = 2, 
        Dib2Coil = 3,
        Dib2I100Coil = 4, 
        ComTPlusPCoil = 5, 
        DCoil = 6,
        DCoilT = 7,
        EcbCoilXTici = 8
    };
}
