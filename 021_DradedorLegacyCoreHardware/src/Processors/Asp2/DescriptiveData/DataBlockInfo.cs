/*
 * Describes a data block by its size and offset, and counts the block as present only when its
 * size is positive.
 */
namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public class DataBlockInfo
    {
        public readonly bool IsPresent;
        public readonly int Offset;
        public readonly int Size;
    
        public DataBlockInfo(int size, int offset)
        {
            this.Size = size;
            this.Offset = offset;
            this.IsPresent = size > 0;
        }
    }
}
