namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    /// <summary>
    /// Index of the first block of each kind in <see cref="Opus4DescriptiveData.Blocks"/>.
    /// </summary>
    internal enum Opus4DataBlocks
    {
        Patient = 0,
        Configuration = 1,
        AsmConfiguration1 = 2,
        Fitting1 = 6,
        Audiogram1 = 10,
        DCoilT = 14
    }
}
