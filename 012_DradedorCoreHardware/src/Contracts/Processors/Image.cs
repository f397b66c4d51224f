/*
 * Pairs a byte block with the address it starts at; the array is kept as the reference passed in.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors
{
    public struct Image
    {
        public Image(int startAddress, byte[] content)
        {
            StartAddress = startAddress;
            Content = content;
        }

        public int StartAddress { get; }

        public byte[] Content { get; }
    }
}
