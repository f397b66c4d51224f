/*
 * Int-backed descriptive data version, with V1 = 1 as its only value.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    public enum DescriptiveDataVersion : int
    {
        V1 = 1
    }
}
