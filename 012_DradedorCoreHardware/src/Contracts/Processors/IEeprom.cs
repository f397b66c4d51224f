/*
 * Processor EEPROM access. It reads byte ranges, and it writes either a whole image or a slice of
 * a buffer at a start address; every call can be cancelled. Each Write overload has a WriteSafe
 * twin with the same arguments, and critical-region protection is a switchable flag.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors
{
    using System.Threading;

    public interface IEeprom
    {
        int MemorySize { get; }

        bool EnableCriticalRegionProtection { get; set; }


        byte[] Read(int address, int byteCount, CancellationToken cancellationToken);

        void Write(Image image, CancellationToken cancellationToken);

        void Write(int startAddress, byte[] buffer, CancellationToken cancellationToken);

        void Write(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken);

        void WriteSafe(Image image, CancellationToken cancellationToken);

        void WriteSafe(int startAddress, byte[] buffer, CancellationToken cancellationToken);

        void WriteSafe(int startAddress, byte[] buffer, int bufferOffset, int byteCount, CancellationToken cancellationToken);
    }
}
