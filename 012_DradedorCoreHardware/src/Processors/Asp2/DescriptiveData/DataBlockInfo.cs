/*
 * Pairs an offset and a size for a data block; the constructor takes size first, then offset.
 */
namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal struct DataBlockInfo
    {
        public readonly int Offset;
        public readonly int Size;

        public DataBlockInfo(int size, int offset)
        {
            Size = size;
            Offset = offset;
        }
    }
}
