namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>Type ids of top-level descriptive blocks; each equals its <see cref="DescriptiveDataType" />.</summary>
    public enum BlockRootType : short
    {
        Program = DescriptiveDataType.Program
    }
}
