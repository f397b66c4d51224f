/*
 * Sixteen-bit data group codes, from Header at zero to Program at nine; the short base type fixes
 * their width.
 */
namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal enum DataGroupType : short
    {
        Header = 0x0000,
        Patient = 0x0001,
        Configuration = 0x0002,
        AsmConfiguration = 0x0003,
        Fitting = 0x0004,
        FittingChannel = 0x0005,
        EasFilterBank = 0x0006,
        Audiogram = 0x0007,
        DCoilT = 0x0008,
        Program = 0x0009
    }
}
