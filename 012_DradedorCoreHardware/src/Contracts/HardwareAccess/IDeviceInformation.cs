/*
 * Basic device identity: revision, serial number and a descriptor of the device type.
 */
namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
    public interface IDeviceInformation
    {
        int Revision { get; }

        int SerialNumber { get; }

        IDeviceDescriptor DeviceDescriptor { get; }
    }
}
