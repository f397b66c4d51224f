/*
 * Records where a data block lies (offset) and how large it is.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    public class DataBlockInfo
    {
        public readonly int Offset;
        public readonly int Size;
        public readonly bool IsPresent;

        /// <summary>
        /// Takes size before offset; a size of zero or less marks the block as absent.
        /// </summary>
        internal DataBlockInfo(int size, int offset)
        {
            this.Size = size;
            this.Offset = offset;
            this.IsPresent = size > 0;
        }
    }
}
