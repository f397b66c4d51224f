/*
 * Describes a device by its device type alone.
 */
namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
    using Dradedor.Core.CommonTypes;

    public interface IDeviceDescriptor
    {
        DeviceType Type { get; }
    }
}
