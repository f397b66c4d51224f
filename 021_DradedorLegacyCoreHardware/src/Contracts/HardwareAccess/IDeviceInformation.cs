/*
 * Exposes a device's revision, serial number and descriptor, all read-only.
 */
namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    public interface IDeviceInformation
    {
        int Revision { get; }

        int SerialNumber { get; }

        IDeviceDescriptor DeviceDescriptor { get; }
    }
}
