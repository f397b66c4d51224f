/*
 * Exposes a device's memory contents as a raw byte image.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IHardwareDeviceMemory
    {
        byte[] MemoryImage { get; }
    }
}
