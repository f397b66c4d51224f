/*
 * Descriptive data record types stored as a 16-bit short, from Header 0 to DCoilT 8 without gaps.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    public enum DescriptiveDataType : short
    {
        Header = 0,
        Patient = 1,
        Configuration = 2,
        AsmConfiguration = 3,
        Fitting = 4,
        FittingChannel = 5,
        EasFilterBank = 6,
        Audiogram = 7,
        DCoilT = 8
    }
}
