/*
 * Holds a block of bytes together with the integer address it starts at.
 */
namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
   public class Image
   {
      public int StartAddress { get; }
      public byte[] Content { get; }

      public Image(int startAddress, byte[] content)
      {
         StartAddress = startAddress;
         Content = content;
      }
   }
}
